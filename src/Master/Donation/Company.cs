/*
 * Lets the user pick an organisation row from the Company table in a modal grid and, when allowed,
 * add one through a second modal form that hosts this control. OnShowListing builds the grid and
 * its buttons. 加入 calls ShowEditForm, whose 儲存 button runs OnSaveData. OnSaveData checks IsValid,
 * calls SaveData on the hosted control, and closes the form with OK only when the insert succeeds.
 * The grid then reloads.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using memdb.controls;
using SeasonWorkshopCore.Database;

namespace rental.Master.Donation
{
    /// <summary>
    /// The pick list of organisations (機構) and the editor that adds one.
    /// </summary>
    public class Company : UserControl
    {
        public Company()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Checks the code before the name and shows only the first missing field's hint, so each
        /// save attempt reports one field.
        /// </summary>
        public bool IsValid()
        {
            bool result = true;
            if (string.IsNullOrEmpty(aCode.Text))
            {
                Common.ShowMessage("請輸入編號！", SeasonWorkshopCore.General.Message.MessageType.Hint);
                result = false;
            }
            else if (string.IsNullOrEmpty(aName1.Text))
            {
                Common.ShowMessage("請輸入名稱！", SeasonWorkshopCore.General.Message.MessageType.Hint);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Always inserts, because this control has no load path, so each save adds a new Company
        /// row. pNewAutoID is written only when the insert succeeds; otherwise it keeps the
        /// caller's value.
        /// </summary>
        public bool SaveData(ref long pNewAutoID)
        {
            var pi = new CommandInfo(@"INSERT INTO [Company] ([comp_code], [comp_name1])
                                       VALUES (@1, @2)", SeasonWorkshopCore.Database.CommandType.Text, true);
            pi.AddParameter("@1", DbType.String, aCode.Text);
            pi.AddParameter("@2", DbType.String, aName1.Text);
            bool result = Common.DBController.Execute(pi);
            if (result) pNewAutoID = pi.ResultAutoID;
            return result;
        }

        /// <summary>
        /// The chosen organisation, or null; pEnableAdd offers 加入.
        /// </summary>
        public static DataRow OnShowListing(string pCaption, bool pEnableAdd = false)
        {
            DataRow result = null;
            var _Grid = new grid();
            // The handler refills the grid from the database on every ReloadData. The call below
            // does the first fill, and the 加入 button uses it to refresh after a save.
            _Grid.ReloadDataRequest += (sender2, e2) =>
            {
                _Grid.SetDataTable(new DataView(Common.DBController.Fill("select * from Company order by comp_code")));
            };
            _Grid.ReloadData();
            _Grid.StartAddColumn();
            _Grid.AddColumn("編號", "comp_code", 120, null, DataGridViewContentAlignment.MiddleLeft, "");
            _Grid.AddColumn("名稱", "comp_name1", -1, null, DataGridViewContentAlignment.MiddleLeft, "");
            _Grid.EndAddColumn();
            // A row click and the 選擇 button both end the dialog with OK. Either way the result is
            // whatever row the grid reports as current.
            _Grid.DataRowClicked += (sender2, e2) =>
            {
                _Grid.FindForm().DialogResult = DialogResult.OK;
            };

            using (editform _ListForm = new editform())
            {
                _ListForm.ButtonPanelDockStyle = DockStyle.Top;
                _ListForm.Width = 800;
                _ListForm.Height = 500;
                _ListForm.Text = pCaption;
                _ListForm.AddButton("選擇", "setup", Keys.F2, true, (sender2, e2) =>
                {
                    _ListForm.DialogResult = DialogResult.OK;
                }, null, true, "");
                if (pEnableAdd)
                {
                    _ListForm.AddButton("加入", "add", Keys.F3, true, (sender2, e2) =>
                    {
                        if (ShowEditForm()) _Grid.ReloadData();
                    });
                }
                _ListForm.AddButton("說明", "help", Keys.F1, true, null, null, true, "");
                _ListForm.AddButton("關閉", "cancel", Keys.F12, true, (sender2, e2) =>
                {
                    // Close on a modal form gives DialogResult.Cancel, so the method then returns
                    // null.
                    _ListForm.Close();
                });
                _ListForm.RefreshButton();
                _ListForm.AddContent(_Grid, false);
                if (_ListForm.ShowDialog() == DialogResult.OK)
                {
                    result = _Grid.GetDataRow();
                }
            }
            return result;
        }

        public static bool ShowEditForm()
        {
            using (editform _ListForm = new editform())
            {
                _ListForm.ButtonPanelDockStyle = DockStyle.Bottom;
                _ListForm.Text = "機構";
                _ListForm.AddButton("說明", "help", Keys.F1, true, null, null, true, "");
                _ListForm.AddButton("儲存", "save", Keys.F4, false, OnSaveData);
                _ListForm.AddButton("關閉", "cancel", Keys.F12, false, (sender2, e2) =>
                {
                    _ListForm.Close();
                });
                _ListForm.RefreshButton();
                // A fresh control is used each time, so the form always starts blank and saving
                // always inserts.
                _ListForm.AddContent(new Company(), true);
                // True only when OnSaveData set DialogResult to OK. Closing the form, or a failed
                // save, leaves it false.
                return _ListForm.ShowDialog() == DialogResult.OK;
            }
        }

        public static void OnSaveData(object sender, ButtonClickArgs e)
        {
            Company _EditControl = e.ContentControl as Company;
            long new_auto_id = -1;
            // The && chain stops at the first failure. There is no save without valid input, and
            // the form stays open when IsValid or the insert fails, with IsValid's hint already
            // shown.
            if (_EditControl != null && _EditControl.IsValid() && _EditControl.SaveData(ref new_auto_id))
            {
                e.MainForm.DialogResult = DialogResult.OK;
            }
        }

        #region 自動產生的程式碼

        private TextBox aCode;
        private TextBox aName1;

        private void InitializeComponent()
        {
            this.aCode = new TextBox { Name = "aCode", Location = new Point(110, 10), Size = new Size(160, 28) };
            this.aName1 = new TextBox { Name = "aName1", Location = new Point(110, 45), Size = new Size(340, 28) };
            this.Controls.Add(new Label { Text = "編號:", Location = new Point(10, 13), AutoSize = true });
            this.Controls.Add(new Label { Text = "名稱:", Location = new Point(10, 48), AutoSize = true });
            this.Controls.AddRange(new Control[] { this.aCode, this.aName1 });
            this.Font = new Font("Microsoft JhengHei UI", 12F);
            this.Name = "Company";
            this.Size = new Size(470, 85);
        }

        #endregion
    }
}
