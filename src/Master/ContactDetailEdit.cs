/*
 * Shows and edits one flat-contact row in a modal dialog. ShowEditForm builds the control, and
 * LoadData copies the row's columns into the text boxes and the department picker. Only the 儲存
 * handler calls SaveData, which writes the fields back into the same row. SaveData also looks up
 * the department's name in Listings, so the row's lst_name matches its flc_depart_auto_id. Closing
 * with 關閉 leaves the row untouched, and ShowEditForm then returns false.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using memdb.controls;
using SeasonWorkshopCore.Database;
using CommandType = SeasonWorkshopCore.Database.CommandType;

namespace rental.Master
{
    /// <summary>
    /// One contact of a flat (a FlatContact row) in a dialog; the row takes the fields on 儲存.
    /// </summary>
    public class ContactDetailEdit : UserControl
    {
        public ContactDetailEdit()
        {
            InitializeComponent();

            // The picker's caption, listing type and check query are set before LoadData(false)
            // fills it. In CheckSql, {0} is a format placeholder that is compared against
            // flc_depart_auto_id.
            aDepartment.Caption = "部門";
            aDepartment.Type = ListingType.Department;
            aDepartment.CheckSql = "select * from FlatContact where flc_depart_auto_id = {0}";
            aDepartment.LoadData(false);
        }

        public void LoadData(DataRow pDataRow, string pCustomerName, string pCompany)
        {
            // Caption-only line joining the tenant and company names, with a full-width space
            // between the two parts.
            aCustomer.Text = string.Format("租客：{0}　公司：{1}", pCustomerName, pCompany);
            aContact.Text = pDataRow["flc_contact"].ToString();
            // A row without a department falls back to -1, which is passed to the picker as its
            // value.
            aDepartment.SetValue(Convert.ToInt64(pDataRow.GetValue("flc_depart_auto_id", -1)));
            aTel1.Text = pDataRow["flc_tel1"].ToString();
            aTel2.Text = pDataRow["flc_tel2"].ToString();
            aEmail.Text = pDataRow["flc_email"].ToString();
            aFax.Text = pDataRow["flc_fax"].ToString();
            aAddress.Text = pDataRow["flc_address"].ToString();
        }

        public void SaveData(DataRow pDataRow)
        {
            // -1 is the fallback when the picker has no value.
            long _DepartAutoID = aDepartment.GetValue(-1);
            // The name lookup runs first, so lst_name is filled from the same id that is written
            // to flc_depart_auto_id.
            CommandInfo _CI = new CommandInfo("select lst_name from Listings where _auto_id = @0", CommandType.Query, false);
            _CI.AddParameter("@0", DbType.Int64, _DepartAutoID);
            Common.DBController.Execute(_CI);

            pDataRow["flc_contact"] = aContact.Text;
            pDataRow["flc_depart_auto_id"] = _DepartAutoID;
            // If no Listings row has the id (for example -1), lst_name becomes DBNull rather than
            // keeping its old text.
            pDataRow["lst_name"] = _CI.ResultDataTable.Rows.Count > 0 ? _CI.ResultDataTable.Rows[0]["lst_name"] : DBNull.Value;
            pDataRow["flc_tel1"] = aTel1.Text;
            pDataRow["flc_tel2"] = aTel2.Text;
            pDataRow["flc_email"] = aEmail.Text;
            pDataRow["flc_fax"] = aFax.Text;
            pDataRow["flc_address"] = aAddress.Text;
        }

        /// <summary>
        /// Returns true only when 儲存 was pressed, because only that handler sets DialogResult to
        /// OK. By then SaveData has already written into pDataRow.
        /// </summary>
        public static bool ShowEditForm(DataRow pDataRow, string pCaption, string pCustomerName, string pCompany, ref long pContactAutoID)
        {
            ContactDetailEdit _EditControl = new ContactDetailEdit();
            _EditControl.LoadData(pDataRow, pCustomerName, pCompany);

            using (editform _EditForm = new editform())
            {
                _EditForm.ButtonPanelDockStyle = DockStyle.Bottom;
                _EditForm.Text = pCaption;
                // Setting DialogResult on a modal form closes it, so ShowDialog returns OK.
                _EditForm.AddButton("儲存", "save", Keys.F4, false, (sender, e) =>
                {
                    _EditControl.SaveData(pDataRow);
                    _EditForm.DialogResult = DialogResult.OK;
                }, null, true, "");
                // Closing a modal form this way leaves DialogResult as Cancel, so ShowEditForm
                // returns false.
                _EditForm.AddButton("關閉", "cancel", Keys.F12, false, (sender, e) =>
                {
                    _EditForm.Close();
                }, null, true, "");
                _EditForm.RefreshButton();
                _EditForm.AddContent(_EditControl, true);
                return _EditForm.ShowDialog() == DialogResult.OK;
            }
        }

        #region 自動產生的程式碼

        private Label aCustomer;
        private TextBox aContact;
        private ListingCommand aDepartment;
        private TextBox aTel1;
        private TextBox aTel2;
        private TextBox aEmail;
        private TextBox aFax;
        private TextBox aAddress;

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.aCustomer = new Label { Name = "aCustomer", Location = new Point(10, 10), Size = new Size(480, 24) };
            this.Controls.Add(this.aCustomer);
            this.aContact = AddField("聯絡人", new TextBox(), "aContact", 45);
            this.aDepartment = AddField("部門", new ListingCommand(), "aDepartment", 80);
            this.aTel1 = AddField("電話", new TextBox(), "aTel1", 125);
            this.aTel2 = AddField("電話(二)", new TextBox(), "aTel2", 160);
            this.aEmail = AddField("電郵", new TextBox(), "aEmail", 195);
            this.aFax = AddField("傳真", new TextBox(), "aFax", 230);
            this.aAddress = AddField("地址", new TextBox { Multiline = true, Height = 60 }, "aAddress", 265);
            this.Name = "ContactDetailEdit";
            this.Size = new Size(500, 340);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Each field's label sits 4 pixels lower than its input so the texts line up. Inputs start
        /// at x 110. Every input except a ListingCommand is widened to 280, while the picker keeps
        /// its own width. The input is returned with its own type so the caller can assign it to a
        /// typed field.
        /// </summary>
        private T AddField<T>(string pCaption, T pInput, string pName, int pY) where T : Control
        {
            this.Controls.Add(new Label { Text = pCaption, Location = new Point(10, pY + 4), Size = new Size(95, 24) });
            pInput.Name = pName;
            pInput.Location = new Point(110, pY);
            if (!(pInput is ListingCommand)) pInput.Width = 280;
            this.Controls.Add(pInput);
            return pInput;
        }

        #endregion
    }
}
