/*
 * Shows a report as page images in a scrolling preview whose 列印 button prints it, and offers a
 * static designer dialog that edits the report's first header line and its columns' captions,
 * widths, visibility and order. The designer saves the layout to a file named after the report's
 * class, and OpenReport loads that file back into a report when it exists. ShowReport must run
 * before 列印 is pressed, because printing uses the report it stored.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraReports.UI;

namespace rental.Report
{
    /// <summary>
    /// Previews a report's pages with 列印, and designs a report's layout: its title and its
    /// columns' captions, widths, order and visibility, kept in the report folder.
    /// </summary>
    public class ReportViewer : Form
    {
        /// <summary>
        /// Holds one PictureBox per rendered page, stacked top to bottom without wrapping, so the
        /// pages scroll vertically.
        /// </summary>
        private FlowLayoutPanel aPages;
        /// <summary>
        /// Set by ShowReport and printed by 列印; it stays null until ShowReport runs.
        /// </summary>
        private XtraReport _Report = null;
        private string _FileName = "";

        public ReportViewer()
        {
            Font = new Font(Font.FontFamily, 12f);
            Size = new Size(900, 700);
            StartPosition = FormStartPosition.CenterParent;
            aPages = new FlowLayoutPanel { Name = "aPages", Dock = DockStyle.Fill, AutoScroll = true, FlowDirection = FlowDirection.TopDown, WrapContents = false, BackColor = Color.Gray };
            FlowLayoutPanel lPanel = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
            lPanel.Controls.Add(NewButton("列印", (sender, e) =>
            {
                using (ReportPrintTool lTool = new ReportPrintTool(_Report))
                {
                    lTool.Print();
                }
            }));
            lPanel.Controls.Add(NewButton("關閉", (sender, e) => Close()));
            // The later-added control docks first, so the button bar takes the top edge and the
            // pages fill what remains.
            Controls.Add(aPages);
            Controls.Add(lPanel);
        }

        private static Button NewButton(string pCaption, EventHandler pClick)
        {
            Button lButton = new Button { Text = pCaption, AutoSize = true, MinimumSize = new Size(90, 35) };
            lButton.Click += pClick;
            return lButton;
        }

        public void ShowReport(XtraReport pReport, string pFileName)
        {
            _Report = pReport;
            _FileName = pFileName;
            // Pages from an earlier report are removed. The preview is a snapshot rendered once
            // here, so later changes to the report do not show until ShowReport is called again.
            aPages.Controls.Clear();
            using (ReportDocument lDocument = pReport.CreateDocument())
            {
                foreach (Bitmap lPage in lDocument.RenderPages())
                {
                    aPages.Controls.Add(new PictureBox { Image = lPage, SizeMode = PictureBoxSizeMode.AutoSize, Margin = new Padding(10) });
                }
            }
        }

        /// <summary>
        /// The layout file of a report: its class name in the program's report folder.
        /// </summary>
        public static string GetLayoutFileName(XtraReport pReport)
        {
            // For example, a Receipt report maps to Receipt.layout inside the folder that
            // Common.GetAppPath gives for "report".
            return Path.Combine(Common.GetAppPath("report"), pReport.GetType().Name + ".layout");
        }

        /// <summary>
        /// Loads the saved layout into the report when there is one, and gives its file name.
        /// </summary>
        public static XtraReport OpenReport(XtraReport pReport, ref string pFileName)
        {
            string lFileName = GetLayoutFileName(pReport);
            // With no saved file, pFileName is left unchanged and the report keeps its built-in
            // layout.
            if (File.Exists(lFileName))
            {
                pReport.LoadLayout(lFileName);
                pFileName = lFileName;
            }
            return pReport;
        }

        public static void DesignReport(XtraReport pReport)
        {
            string lFileName = "";
            // The saved layout is loaded first, so the dialog edits the last saved settings rather
            // than the built-in ones.
            OpenReport(pReport, ref lFileName);

            using (Form lForm = new Form())
            {
                lForm.Text = "設計" + " - " + pReport.Name;
                lForm.Font = new Font(lForm.Font.FontFamily, 12f);
                lForm.Size = new Size(640, 520);
                lForm.StartPosition = FormStartPosition.CenterParent;

                TextBox aTitle = new TextBox { Name = "aTitle", Dock = DockStyle.Top, Text = pReport.HeaderLines.FirstOrDefault() ?? "" };
                DataTable lTable = new DataTable();
                lTable.Columns.Add("field", typeof(string));
                lTable.Columns.Add("caption", typeof(string));
                lTable.Columns.Add("width", typeof(int));
                lTable.Columns.Add("visible", typeof(bool));
                // Gives one row per report column, in current order. The grid edits only this
                // table, and the report itself is untouched until 儲存 is pressed.
                foreach (XRColumn lColumn in pReport.Columns) lTable.Rows.Add(lColumn.FieldName, lColumn.Caption, lColumn.Width, lColumn.Visible);

                DataGridView aColumns = new DataGridView { Name = "aColumns", Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false, AutoGenerateColumns = false };
                aColumns.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "欄位", DataPropertyName = "field", ReadOnly = true, Width = 150 });
                aColumns.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "標題", DataPropertyName = "caption", Width = 200 });
                aColumns.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "闊度", DataPropertyName = "width", Width = 80 });
                aColumns.Columns.Add(new DataGridViewCheckBoxColumn { HeaderText = "顯示", DataPropertyName = "visible", Width = 60 });
                aColumns.DataSource = lTable;

                // Moves the current row by pStep. Moving the top row up or the last row down does
                // nothing. For example, row 2 with a step of -1 is copied, removed and reinserted
                // at index 1.
                Action<int> lMove = (pStep) =>
                {
                    if (aColumns.CurrentRow == null) return;
                    int lIndex = aColumns.CurrentRow.Index;
                    int lNewIndex = lIndex + pStep;
                    if (lNewIndex < 0 || lNewIndex >= lTable.Rows.Count) return;
                    object[] lValues = lTable.Rows[lIndex].ItemArray;
                    lTable.Rows.RemoveAt(lIndex);
                    DataRow lRow = lTable.NewRow();
                    lRow.ItemArray = lValues;
                    lTable.Rows.InsertAt(lRow, lNewIndex);
                    // Selects the moved row's caption cell, so repeated clicks keep moving the
                    // same row.
                    aColumns.CurrentCell = aColumns.Rows[lNewIndex].Cells[1];
                };

                FlowLayoutPanel lPanel = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true };
                lPanel.Controls.Add(NewButton("上移", (sender, e) => lMove(-1)));
                lPanel.Controls.Add(NewButton("下移", (sender, e) => lMove(1)));
                lPanel.Controls.Add(NewButton("儲存", (sender, e) =>
                {
                    // Commits a cell still being edited, so the last typed value is included.
                    aColumns.EndEdit();
                    // A first header line must exist before it can be overwritten with the title.
                    if (pReport.HeaderLines.Count == 0) pReport.HeaderLines.Add("");
                    pReport.HeaderLines[0] = aTitle.Text;
                    // Matches each table row back to its report column by field name. Fields are
                    // read-only and rows cannot be added or deleted, so each one should be found.
                    var lColumns = lTable.Rows.Cast<DataRow>().Select(lRow => new { Row = lRow, Column = pReport.Columns.First(c => c.FieldName == lRow["field"].ToString()) }).ToList();
                    foreach (var lItem in lColumns)
                    {
                        lItem.Column.Caption = lItem.Row["caption"].ToString();
                        lItem.Column.Width = Convert.ToInt32(lItem.Row["width"]);
                        lItem.Column.Visible = Convert.ToBoolean(lItem.Row["visible"]);
                    }
                    // Rebuilds the column list in table order, which is how 上移 and 下移 reorder the
                    // report.
                    pReport.Columns.Clear();
                    pReport.Columns.AddRange(lColumns.Select(lItem => lItem.Column));
                    // Writes to the same file that OpenReport reads.
                    pReport.SaveLayout(GetLayoutFileName(pReport));
                    lForm.DialogResult = DialogResult.OK;
                }));
                lPanel.Controls.Add(NewButton("取消", (sender, e) => lForm.Close()));

                lForm.Controls.Add(aColumns);
                // Top-docked controls added later sit higher, so the label appears above the title
                // box. The bottom bar and the filling grid take the rest.
                lForm.Controls.Add(aTitle);
                lForm.Controls.Add(new Label { Text = "標題", Dock = DockStyle.Top, AutoSize = true });
                lForm.Controls.Add(lPanel);
                // 取消 leaves the report unchanged, since edits live only in lTable and aTitle until
                // 儲存 applies them.
                lForm.ShowDialog();
            }
        }
    }
}
