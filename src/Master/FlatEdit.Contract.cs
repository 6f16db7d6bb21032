/*
 * Runs the lease actions of the flat editor: adding, editing and deleting rows in
 * _FlatContractGrid through a modal editform that hosts a FlatCarContractEdit, plus blanking two
 * date pickers when they are unchecked. Adding and editing follow one path: fill the editor, show
 * the dialog with save and close buttons, and, only on an OK result, copy the editor's customer,
 * date and driver fields back into the grid row under the same column names. A cancelled dialog
 * writes nothing, so the grid keeps its prior values. Both date pickers send their change events
 * to one method that sets both formats together.
 */
using System;
using System.Windows.Forms;
using memdb.controls;

namespace rental.Master
{
    public partial class FlatEdit : UserControl
    {
        //--租約--//
        private void aAddContract_Click(object sender, EventArgs e)
        {
            FlatCarContractEdit _FlatCarContractEdit = new FlatCarContractEdit();
            _FlatCarContractEdit.Clear();

            using (editform _editform = new editform())
            {
                _editform.Text = "新增租約";
                _editform.ButtonPanelDockStyle = DockStyle.Bottom;
                // Each button's handler only sets DialogResult. On a modal form this closes the
                // dialog and becomes the value ShowDialog returns: OK for save, Cancel for close.
                _editform.AddButton("儲存", "save", Keys.F4, false, (sender2, e2) => { _editform.DialogResult = DialogResult.OK; }, null, true, "");
                _editform.AddButton("關閉", "cancel", Keys.F12, false, (sender2, e2) => { _editform.DialogResult = DialogResult.Cancel; }, null, true, "");
                _editform.RefreshButton();
                _editform.AddContent(_FlatCarContractEdit, true);
                // The editor's values are read inside the using block, before the dialog is
                // disposed.
                if (_editform.ShowDialog() == DialogResult.OK)
                {
                    var _row = _FlatContractGrid.GetNewRow();
                    // If GetNewRow gives null, the entered data is dropped without any message.
                    if (_row != null)
                    {
                        _row["cus_name"] = _FlatCarContractEdit.RentName;
                        _row["cus_tel"] = _FlatCarContractEdit.Tel;
                        _row["cus_fax"] = _FlatCarContractEdit.Fax;
                        _row["cus_email"] = _FlatCarContractEdit.Email;
                        _row["cus_address"] = _FlatCarContractEdit.Address;
                        _row["cus_remark"] = _FlatCarContractEdit.Remark;
                        // .Date drops the time of day, so a pick of 14:30 on a given day is stored
                        // as midnight of that day. Editing does the same on load and on save.
                        _row["fcc_startdate"] = _FlatCarContractEdit.StartDate.Date;
                        _row["fcc_enddate"] = _FlatCarContractEdit.EndDate.Date;
                        _row["fcc_driver"] = _FlatCarContractEdit.Driver;
                        _row["fcc_subdriver1"] = _FlatCarContractEdit.SubDriver1;
                        _row["fcc_subdriver2"] = _FlatCarContractEdit.SubDriver2;
                        _FlatContractGrid.AddRow(_row);
                    }
                }
            }
        }

        private void aEditContract_Click(object sender, EventArgs e)
        {
            var _row = _FlatContractGrid.GetRow();
            // When GetRow returns null, the click does nothing.
            if (_row != null)
            {
                FlatCarContractEdit _FlatCarContractEdit = new FlatCarContractEdit();
                // ToString turns a DBNull column into an empty string, but Convert.ToDateTime on
                // DBNull throws. Both date columns must therefore hold values before a row can be
                // edited.
                _FlatCarContractEdit.RentName = _row["cus_name"].ToString();
                _FlatCarContractEdit.StartDate = Convert.ToDateTime(_row["fcc_startdate"]).Date;
                _FlatCarContractEdit.EndDate = Convert.ToDateTime(_row["fcc_enddate"]).Date;
                _FlatCarContractEdit.Driver = _row["fcc_driver"].ToString();
                _FlatCarContractEdit.SubDriver1 = _row["fcc_subdriver1"].ToString();
                _FlatCarContractEdit.SubDriver2 = _row["fcc_subdriver2"].ToString();
                _FlatCarContractEdit.Tel = _row["cus_tel"].ToString();
                _FlatCarContractEdit.Fax = _row["cus_fax"].ToString();
                _FlatCarContractEdit.Email = _row["cus_email"].ToString();
                _FlatCarContractEdit.Address = _row["cus_address"].ToString();
                _FlatCarContractEdit.Remark = _row["cus_remark"].ToString();

                using (editform _editform = new editform())
                {
                    _editform.Text = "修改租約";
                    _editform.ButtonPanelDockStyle = DockStyle.Bottom;
                    _editform.AddButton("儲存", "save", Keys.F4, false, (sender2, e2) => { _editform.DialogResult = DialogResult.OK; }, null, true, "");
                    _editform.AddButton("關閉", "cancel", Keys.F12, false, (sender2, e2) => { _editform.DialogResult = DialogResult.Cancel; }, null, true, "");
                    _editform.RefreshButton();
                    _editform.AddContent(_FlatCarContractEdit, true);
                    if (_editform.ShowDialog() == DialogResult.OK)
                    {
                        // The row is changed in place only after OK, and then RefreshGrid redraws
                        // it. Unlike the add path, no AddRow call is made.
                        _row["cus_name"] = _FlatCarContractEdit.RentName;
                        _row["cus_tel"] = _FlatCarContractEdit.Tel;
                        _row["cus_fax"] = _FlatCarContractEdit.Fax;
                        _row["cus_email"] = _FlatCarContractEdit.Email;
                        _row["cus_address"] = _FlatCarContractEdit.Address;
                        _row["cus_remark"] = _FlatCarContractEdit.Remark;
                        _row["fcc_startdate"] = _FlatCarContractEdit.StartDate.Date;
                        _row["fcc_enddate"] = _FlatCarContractEdit.EndDate.Date;
                        _row["fcc_driver"] = _FlatCarContractEdit.Driver;
                        _row["fcc_subdriver1"] = _FlatCarContractEdit.SubDriver1;
                        _row["fcc_subdriver2"] = _FlatCarContractEdit.SubDriver2;
                        _FlatContractGrid.RefreshGrid();
                    }
                }
            }
        }

        private void aDeleteContract_Click(object sender, EventArgs e)
        {
            var _row = _FlatContractGrid.GetRow();
            if (_row != null)
            {
                // Deletion runs only when the question dialog returns OK. DeleteRow takes no
                // argument and is called only after GetRow returned a row.
                if (Common.ShowMessage("是否確定刪除租約？", SeasonWorkshopCore.General.Message.MessageType.Question) == DialogResult.OK)
                {
                    _FlatContractGrid.DeleteRow();
                }
            }
        }

        /// <summary>
        /// Both pickers share RefreshDateFormat, so a change to either one reapplies the format of
        /// both.
        /// </summary>
        private void aDateRegister_ValueChanged(object sender, EventArgs e)
        {
            RefreshDateFormat();
        }

        private void aDateAudit_ValueChanged(object sender, EventArgs e)
        {
            RefreshDateFormat();
        }

        private void RefreshDateFormat()
        {
            if (aDateRegister.Checked)
            {
                // A checked picker shows day and month only, for example 05/03, with no year.
                aDateRegister.CustomFormat = "dd/MM";
            }
            else
            {
                // When unchecked, the single-space format leaves the picker's text blank, so no
                // date is displayed.
                aDateRegister.CustomFormat = " ";
            }

            if (aDateAudit.Checked)
            {
                aDateAudit.CustomFormat = "dd/MM";
            }
            else
            {
                aDateAudit.CustomFormat = " ";
            }
        }

        protected override void Dispose(bool disposing)
        {
            // components is disposed only on an explicit dispose, not from a finalizer.
            // base.Dispose runs last on both paths.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
