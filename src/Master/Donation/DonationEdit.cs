/*
 * Provides a WinForms editor for one row of the Donation table, plus the static listing and dialog
 * entry points that use it. OnShowListing builds a grid of donations for a month, with a search
 * panel and buttons. Its add and edit actions call ShowEditForm, which hosts a fresh DonationEdit
 * inside an editform and fills it through LoadData or ClearData. The editform's save button runs
 * OnSaveData, which calls IsValid and then SaveData, offers to print a receipt, and sets the
 * dialog result to OK so that ShowEditForm reports success and the grid reloads. CurrentDataRow
 * decides between INSERT and UPDATE, and change handlers on the code and date fields keep the two
 * number fields in step with them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using memdb;
using memdb.controls;

namespace rental.Master.Donation;

/// <summary>
/// Holds the editing state for one donation: the loaded row, the donee and company ids kept outside
/// any control, and the input controls the designer creates.
/// </summary>
public class DonationEdit : UserControl
{
    /// <summary>
    /// The row being edited, as returned by the listing query. Null means a new record, which makes
    /// SaveData insert and lets aDate_EditValueChanged regenerate aNumber1.
    /// </summary>
    public DataRow CurrentDataRow;

    /// <summary>
    /// Selected donee id, with -1 for none. It lives in this field rather than in a control, and
    /// SaveData writes it unchanged to don_doe_auto_id.
    /// </summary>
    public long DoneeAutoID = -1L;

    /// <summary>
    /// Selected company id, with -1 for none, written unchanged to don_comp_auto_id.
    /// </summary>
    public long CompanyAutoID = -1L;

    private System.ComponentModel.IContainer components;

    private CheckBox aIsOk;

    private DevExpress.XtraEditors.DateEdit aDate;

    private Label label5;

    private Label label4;

    private TextBox aRemark;

    private Label label29;

    private TextBox aCustomerCode;

    private TextBox aReceiptName;

    private Label label1;

    private TextBox aCode;

    private Label label3;

    private ListingCommand aType;

    private ListingCommand aMethod;

    private button aDoneeSelect;

    private Label label9;

    private Label label10;

    private TextBox aDoneeName;

    private Label label11;

    private TextBox aCompanyName;

    private button aCompanySelect;

    private Label label13;

    private TextBox aNumber1;

    private Label label6;

    private TextBox aNumber2;

    private Label label7;

    private Label label8;

    private TextBox aUser;

    private Label label12;

    private TextBox aPrintDate;

    private numberinput aAmount;

    private Label label14;

    private button aDoneeClear;

    private button aCompanyClear;

    private Label label15;

    private ListingCommand aCardType;

    private TextBox aPaymentRef;

    private Label label16;

    private Panel panel1;

    private Label label17;

    private TextBox aCOACode;

    private BrowseEdit aCOA;

    private BrowseEdit aCustomer;

    public DonationEdit()
    {
        InitializeComponent();
        // Setting the date here goes through aDate_EditValueChanged like any other change, and
        // with CurrentDataRow still null that handler rebuilds aNumber1 from today's date.
        aDate.DateTime = DateTime.Now.Date;
        // Init must follow InitializeComponent because it replaces the empty captions and the Area
        // listing type that the designer puts on the ListingCommand controls.
        Init();
    }

    public void Init()
    {
        // Each ListingCommand gets a caption, its listing type and query templates whose {0} takes
        // a listing id, covering the matching column in both Donation and CustomerDonation. Each
        // control is then loaded once its type is set.
        aMethod.Caption = "捐款方法";
        aMethod.Type = ListingType.DonationMethod;
        aMethod.CheckSql = "select * from [Donation] where don_method_auto_id = {0}";
        aMethod.CheckSqlList.Add("select * from [CustomerDonation] where cud_method_auto_id = {0}");
        aMethod.LoadData(false);
        aType.Caption = "捐款類別";
        aType.Type = ListingType.DonationType;
        aType.CheckSql = "select * from [Donation] where don_type_auto_id = {0}";
        aType.CheckSqlList.Add("select * from [CustomerDonation] where cud_type_auto_id = {0}");
        aType.LoadData(false);
        aCardType.Caption = "信用卡類別";
        aCardType.Type = ListingType.CreditCardType;
        aCardType.CheckSql = "select * from [Donation] where don_cardtype_auto_id = {0}";
        aCardType.CheckSqlList.Add("select * from [CustomerDonation] where cud_cardtype_auto_id = {0}");
        aCardType.LoadData(false);

        // Browsing customers allows multi-select and adding new customers; the returned row
        // supplies the id, the displayed name and the code shown in the separate code box.
        aCustomer.BrowseClick += delegate {
            DataRow _SelectedRow = Customer.OnShowListing("選擇會員", pMultiSelect: true, pEnableAdd: true);
            if (_SelectedRow != null)
            {
                aCustomer.AutoID = Convert.ToInt64(_SelectedRow["_auto_id"]);
                aCustomer.ItemName = _SelectedRow["cus_name"].ToString();
                aCustomerCode.Text = _SelectedRow["cus_code"].ToString();
            }
        };
        // The clear handler only empties the code text box that sits beside the customer control.
        aCustomer.ClearClick += delegate {
            aCustomerCode.Text = "";
        };
        // Same pattern as the customer browse, using the chart of accounts listing in selection
        // mode; a picked row fills the id, the name and aCOACode.
        aCOA.BrowseClick += delegate {
            DataRow _SelectedRow = ChartOfAccountEdit.OnShowListing("選擇機構", -1L, pForSelection: true);
            if (_SelectedRow != null)
            {
                aCOA.AutoID = Convert.ToInt64(_SelectedRow["_auto_id"]);
                aCOA.ItemName = _SelectedRow["coa_name"].ToString();
                aCOACode.Text = _SelectedRow["coa_code"].ToString();
            }
        };
        aCOA.ClearClick += delegate {
            aCOACode.Text = "";
        };
    }

    /// <summary>
    /// Copies a row from the listing query into the controls, or falls back to ClearData when the
    /// row is null.
    /// </summary>
    public void LoadData(DataRow pDataRow)
    {
        // CurrentDataRow is assigned before aDate changes, so aDate_EditValueChanged sees an
        // existing record and leaves the stored aNumber1 alone.
        CurrentDataRow = pDataRow;
        if (pDataRow != null)
        {
            // Setting aCode fires aCode_TextChanged, which copies the code into aNumber2; the next
            // lines then overwrite aNumber2 with the stored don_number2.
            aCode.Text = pDataRow["don_code"].ToString();
            aNumber1.Text = pDataRow["don_number1"].ToString();
            aNumber2.Text = pDataRow["don_number2"].ToString();
            // Missing ids fall back to -1 through main.GetValue, the same -1 that ClearData and
            // SaveData use to mean no selection.
            aCustomer.AutoID = Convert.ToInt64(main.GetValue(pDataRow, "don_cus_auto_id", -1));
            aCustomer.ItemName = pDataRow["cus_name"].ToString();
            aCustomerCode.Text = pDataRow["cus_code"].ToString();
            aCOA.AutoID = Convert.ToInt64(main.GetValue(pDataRow, "don_coa_auto_id", -1));
            aCOA.ItemName = pDataRow["coa_name"].ToString();
            aCOACode.Text = pDataRow["coa_code"].ToString();
            CompanyAutoID = Convert.ToInt64(main.GetValue(pDataRow, "don_comp_auto_id", -1));
            aCompanyName.Text = pDataRow["comp_name1"].ToString();
            DoneeAutoID = Convert.ToInt64(main.GetValue(pDataRow, "don_doe_auto_id", -1));
            aDoneeName.Text = pDataRow["doe_name1"].ToString();
            aReceiptName.Text = pDataRow["don_name"].ToString();
            // A null amount shows as 0; the value is formatted with n2, so 1500 appears with two
            // decimals.
            aAmount.SetValue(main.GetValue(pDataRow, "don_amount", 0).ToString(), "n2");
            // A null date leaves aDate at the value it already holds, which is today's date set by
            // the constructor.
            if (!pDataRow.IsNull("don_date"))
            {
                aDate.DateTime = Convert.ToDateTime(pDataRow["don_date"]);
            }

            aNumber2.Text = pDataRow["don_number2"].ToString();
            // Only a status of exactly 1 ticks the box; 0, null or any other value leaves it
            // unticked.
            aIsOk.Checked = Convert.ToInt32(main.GetValue(pDataRow, "don_status", 0)) == 1;
            aPaymentRef.Text = main.GetValue(pDataRow, "don_payment_ref", "").ToString();
            aRemark.Text = main.GetValue(pDataRow, "don_remark", "").ToString();
            aUser.Text = main.GetValue(pDataRow, "usr_name", "").ToString();
            // These three ids are converted directly, so the row must carry non-null values; rows
            // written by SaveData always do, with -1 when nothing was chosen.
            aMethod.SetValue(Convert.ToInt64(pDataRow["don_method_auto_id"]));
            aType.SetValue(Convert.ToInt64(pDataRow["don_type_auto_id"]));
            aCardType.SetValue(Convert.ToInt64(pDataRow["don_cardtype_auto_id"]));
            // The print time is shown only once it has been recorded, as yyyy/MM/dd HH:mm.
            if (!pDataRow.IsNull("don_print_datetime"))
            {
                aPrintDate.Text = Convert.ToDateTime(pDataRow["don_print_datetime"]).ToString("yyyy/MM/dd HH:mm");
            }
            return;
        }
        ClearData();
    }

    /// <summary>
    /// Resets the control for a new donation. The codes shown come from Common's generators, and
    /// the date comes from the database server's clock rather than the local one.
    /// </summary>
    public void ClearData()
    {
        CurrentDataRow = null;
        CompanyAutoID = -1L;
        DoneeAutoID = -1L;
        // Setting aCode copies it into aNumber2 through aCode_TextChanged, which is why aNumber2
        // is blanked again two lines later.
        aCode.Text = Common.GetInvoiceCode(pUseNext: true, pIsPreview: false);
        aNumber1.Text = Common.GetInvoiceGroupCode(Common.DBController.GetSystemDateTime(), true, false);
        aNumber2.Text = "";
        aCustomer.Clear();
        aCOA.Clear();
        aCompanyName.Text = "";
        aDoneeName.Text = "";
        aReceiptName.Text = "";
        aAmount.SetValue("0", "n2");
        // With CurrentDataRow already null, this date change lets aDate_EditValueChanged
        // regenerate aNumber1 from the new date.
        aDate.DateTime = Common.DBController.GetSystemDateTime().Date;
        aIsOk.Checked = true;
        aRemark.Text = "";
        aPaymentRef.Text = "";
        // -1 clears the selection in each listing control, and SaveData writes -1 back when
        // nothing is picked.
        aMethod.SetValue(-1L);
        aType.SetValue(-1L);
        aCardType.SetValue(-1L);
        aPrintDate.Text = "";
    }

    /// <summary>
    /// Checks only that aCode is non-empty. aCode is disabled in the designer, so its text comes
    /// from ClearData, LoadData or SaveData rather than from typing. On failure it shows a warning
    /// and returns false, and OnSaveData then skips saving.
    /// </summary>
    public bool IsValid()
    {
        bool result = true;
        if (string.IsNullOrEmpty(aCode.Text))
        {
            Common.ShowMessage("請輸入編號！", SeasonWorkshopCore.General.Message.MessageType.Warning);
            result = false;
        }
        return result;
    }

    /// <summary>
    /// Writes the controls to Donation with a parameterized command: INSERT when CurrentDataRow is
    /// null, UPDATE otherwise. Returns the Execute result; pNewAutoID is written only on success,
    /// with the new id after an insert or the existing id after an update.
    /// </summary>
    public bool SaveData(ref long pNewAutoID)
    {
        long _AutoID = -1L;
        long _CustomerDonationAutoID = -1L;
        bool result = false;
        string _Sql = "";
        if (CurrentDataRow != null)
        {
            // The loaded row's _auto_id; _AutoID stays -1 for a new record, and that -1 is what
            // selects the INSERT branch.
            _AutoID = Convert.ToInt64(CurrentDataRow["_auto_id"]);
        }

        if (_AutoID == -1)
        {
            // INSERT binds @1 to @23 by position against the column list, so a new column needs an
            // entry in both lists and a matching AddParameter call.
            _Sql = @"INSERT INTO [Donation]
                               ([don_code]
                               ,[don_number1]
                               ,[don_number2]
                               ,[don_cus_auto_id]
                               ,[don_doe_auto_id]
                               ,[don_comp_auto_id]
                               ,[don_date]
                               ,[don_amount]
                               ,[don_name]
                               ,[don_type_auto_id]
                               ,[don_method_auto_id]
                               ,[don_print_count]
                               ,[don_print_datetime]
                               ,[don_remark]
                               ,[don_status]
                               ,[don_usr_auto_id]
                               ,[don_enabled]
                                ,[don_timestamp]
                                ,[don_cardtype_auto_id]
                                ,[don_payment_ref]
                                ,[don_cud_auto_id]
                                ,[don_coa_auto_id]
                                ,[don_coa_code]
                                )
                         VALUES
                               (@1
                               ,@2
                               ,@3
                               ,@4
                               ,@5
                               ,@6
                               ,@7
                               ,@8
                               ,@9
                               ,@10
                               ,@11
                               ,@12
                               ,@13
                               ,@14
                               ,@15
                               ,@16
                               ,@17
                                ,@18
                                ,@19
                                ,@20
                                ,@21
                                ,@22
                                ,@23
                                )";
            // The code is fetched again just before inserting, with pUseNext false here and true
            // in ClearData, so the stored code is the one returned now. Changing aCode also copies
            // it into aNumber2 through aCode_TextChanged, so @3 receives the new code.
            aCode.Text = Common.GetInvoiceCode(pUseNext: false, pIsPreview: false);
            // aNumber1 is rebuilt from the chosen donation date, not from the server time
            // ClearData used.
            aNumber1.Text = Common.GetInvoiceGroupCode(aDate.DateTime, false, false);
        }
        else
        {
            // UPDATE leaves out @12 and @13, so don_print_count and don_print_datetime of an
            // existing record keep their stored values.
            _Sql = @"UPDATE [Donation]
                           SET [don_code] = @1
                              ,[don_number1] = @2
                              ,[don_number2] = @3
                              ,[don_cus_auto_id] = @4
                              ,[don_doe_auto_id] = @5
                              ,[don_comp_auto_id] = @6
                              ,[don_date] = @7
                              ,[don_amount] = @8
                              ,[don_name] = @9
                              ,[don_type_auto_id] = @10
                              ,[don_method_auto_id] = @11

                              ,[don_remark] = @14
                              ,[don_status] = @15
                              ,[don_usr_auto_id] = @16
                              ,[don_enabled] = @17
                                ,[don_timestamp] = @18
                                ,[don_cardtype_auto_id] = @19
                                ,[don_payment_ref] = @20
                                ,[don_cud_auto_id] = @21
                                ,[don_coa_auto_id] = @22
                                ,[don_coa_code] = @23

                         WHERE _auto_id = @0";
        }
        if (!string.IsNullOrEmpty(_Sql))
        {
            // This server time becomes don_timestamp through @18.
            DateTime systemDateTime = Common.DBController.GetSystemDateTime();
            // The third argument is true only for inserts, and only that path reads ResultAutoID
            // afterwards.
            SeasonWorkshopCore.Database.CommandInfo commandInfo = new SeasonWorkshopCore.Database.CommandInfo(_Sql, SeasonWorkshopCore.Database.CommandType.Text, _AutoID == -1);
            // On insert _AutoID is -1 and the INSERT text never references @0.
            commandInfo.AddParameter("@0", DbType.Int64, _AutoID);
            commandInfo.AddParameter("@1", DbType.String, aCode.Text);
            commandInfo.AddParameter("@2", DbType.String, aNumber1.Text);
            commandInfo.AddParameter("@3", DbType.String, aNumber2.Text);
            commandInfo.AddParameter("@4", DbType.Int64, aCustomer.AutoID);
            commandInfo.AddParameter("@5", DbType.Int64, DoneeAutoID);
            commandInfo.AddParameter("@6", DbType.Int64, CompanyAutoID);
            // Only the date part is stored, so any time of day in the editor is dropped.
            commandInfo.AddParameter("@7", DbType.DateTime, aDate.DateTime.Date);
            commandInfo.AddParameter("@8", DbType.Decimal, aAmount.GetValue());
            commandInfo.AddParameter("@9", DbType.String, aReceiptName.Text);
            commandInfo.AddParameter("@10", DbType.Int64, aType.GetValue(-1L));
            commandInfo.AddParameter("@11", DbType.Int64, aMethod.GetValue(-1L));
            commandInfo.AddParameter("@12", DbType.Int32, 0);
            commandInfo.AddParameter("@13", DbType.DateTime, DBNull.Value);
            commandInfo.AddParameter("@14", DbType.String, aRemark.Text);
            // The checkbox maps to don_status 1 or 0, the same encoding LoadData and the grid's
            // isok column read back.
            commandInfo.AddParameter("@15", DbType.Int32, aIsOk.Checked ? 1 : 0);
            // The logged-in user is written on every save, so an update replaces the user that
            // aUser showed when the record was loaded.
            commandInfo.AddParameter("@16", DbType.Int64, Common.LoginUser.ID);
            commandInfo.AddParameter("@17", DbType.Int32, 1);
            commandInfo.AddParameter("@18", DbType.DateTime, systemDateTime);
            commandInfo.AddParameter("@19", DbType.Int64, aCardType.GetValue(-1L));
            commandInfo.AddParameter("@20", DbType.String, aPaymentRef.Text);
            // _CustomerDonationAutoID is never changed from -1, so don_cud_auto_id is always written
            // as -1 from this form.
            commandInfo.AddParameter("@21", DbType.Int64, _CustomerDonationAutoID);
            commandInfo.AddParameter("@22", DbType.Int64, aCOA.AutoID);
            commandInfo.AddParameter("@23", DbType.String, aCOACode.Text);
            result = Common.DBController.Execute(commandInfo);
            if (result)
            {
                if (_AutoID == -1)
                {
                    pNewAutoID = commandInfo.ResultAutoID;
                }
                else
                {
                    pNewAutoID = _AutoID;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Opens a modal list of donations with a search panel, a grid and action buttons. Nothing is
    /// returned; all work happens in the dialog's handlers and closures.
    /// </summary>
    public static void OnShowListing(string pCaption)
    {
        DonationSearch _Search = new DonationSearch();
        _Search.Init();
        // The default range is the whole current month: StartDate is day 1, and EndDate is the
        // first day of the next month minus one day, which gives the month's last day for any
        // month length.
        _Search.StartDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
        _Search.EndDate = _Search.StartDate.AddMonths(1).AddDays(-1);
        DevExpress.XtraGrid.GridControl _Grid = Common.GetNewGridControl(Common.GetFont(12f, FontStyle.Regular), true);
        DevExpress.XtraGrid.Views.Grid.GridView _GridView = _Grid.MainView as DevExpress.XtraGrid.Views.Grid.GridView;
        _GridView.OptionsView.ShowFooter = true;
        // Rebuilds the SQL from the search panel on every run and rebinds the grid, showing a wait
        // cursor on the host form while it works.
        Action _ReloadData = delegate
        {
            if (_Grid.FindForm() != null)
            {
                _Grid.FindForm().Cursor = Cursors.WaitCursor;
            }
            string _Top = "";
            string _Where = "";
            List<string> _ConditionList = new List<string>();
            // The upper bound is EndDate plus one day compared with '<', so donations timed
            // anywhere on EndDate are included; both bounds are formatted as yyyy/MM/dd with the
            // invariant culture.
            _ConditionList.Add(string.Format(" (Donation.don_date >= '{0}' and Donation.don_date < '{1}') ", Common.ReplaceSqlQuote(_Search.StartDate.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture), _Search.EndDate.AddDays(1).ToString("yyyy/MM/dd", CultureInfo.InvariantCulture))));
            // Each non-empty text field adds a substring LIKE '%value%' condition, and fields
            // spanning several columns OR those columns inside one parenthesized group.
            if (!string.IsNullOrEmpty(_Search.CustomerCode))
            {
                _ConditionList.Add(string.Format(" Customer.cus_code like '%{0}%' ", Common.ReplaceSqlQuote(_Search.CustomerCode)));
            }

            if (!string.IsNullOrEmpty(_Search.CustomerName))
            {
                _ConditionList.Add(string.Format(" (Customer.cus_name like '%{0}%' or Customer.cus_othername like '%{0}%' or Customer.cus_alias like '%{0}%') ", Common.ReplaceSqlQuote(_Search.CustomerName)));
            }

            if (!string.IsNullOrEmpty(_Search.Tel))
            {
                _ConditionList.Add(string.Format(" (Customer.cus_tel like '%{0}%' or Customer.cus_tel2 like '%{0}%' or Customer.cus_tel3 like '%{0}%') ", Common.ReplaceSqlQuote(_Search.Tel)));
            }

            if (!string.IsNullOrEmpty(_Search.Email))
            {
                _ConditionList.Add(string.Format(" (Customer.cus_email like '%{0}%') ", Common.ReplaceSqlQuote(_Search.Email)));
            }

            if (!string.IsNullOrEmpty(_Search.HKID))
            {
                _ConditionList.Add(string.Format(" Customer.cus_hkid like '%{0}%' ", Common.ReplaceSqlQuote(_Search.HKID)));
            }

            // Gender is filtered only when GetGenderAutoID returns something other than -99.
            if (_Search.GetGenderAutoID() != -99)
            {
                _ConditionList.Add(string.Format(" Customer.cus_gender = {0} ", Common.ReplaceSqlQuote(_Search.GetGenderAutoID())));
            }

            // The text from GetMemberAutoID goes directly inside IN (...), so it must be a
            // comma-separated id list. A customer matches when any enabled membership row links it
            // to one of those ids.
            if (!string.IsNullOrEmpty(_Search.GetMemberAutoID()))
            {
                _ConditionList.Add(string.Format(" (exists (select * from CustomerMembership where Customer._auto_id = CustomerMembership.cme_cus_auto_id \r\n\t\t\t\t\t\t\t\t\t\t\t\t\t    and CustomerMembership.cme_mem_auto_id in ({0})\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t    and CustomerMembership.cme_enabled = 1\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t    ))", _Search.GetMemberAutoID()));
            }

            // The date condition is always added, so WHERE is never empty; every condition is
            // joined with AND.
            if (_ConditionList.Count > 0)
            {
                _Where = " where " + string.Join(" and ", _ConditionList);
            }

            // A positive record count adds TOP n; zero or less returns every match. Results are
            // ordered by don_code.
            if (_Search.GetRecordCount() > 0)
            {
                _Top = $" top {_Search.GetRecordCount()} ";
            }
            // The focused row's data-source index is saved before rebinding and restored
            // afterwards; if restoring throws, the exception is ignored and the grid keeps its
            // default focus.
            int dataSourceRowIndex = _GridView.GetDataSourceRowIndex(_GridView.FocusedRowHandle);
            // The left joins add display names for method, type, customer, company, donee, user
            // and chart of account. LoadData reads cus_name, coa_name, comp_name1, doe_name1 and
            // usr_name from rows of this shape, so these columns must stay in the select list.
            string _Sql = $"select {_Top} Donation.*\r\n                                                , Method.lst_name as method_name\r\n                                                , Type.lst_name as type_name\r\n                                                , Customer.cus_code, Customer.cus_name\r\n                                                , Company.comp_code, Company.comp_name1\r\n                                                , Donee.doe_code, Donee.doe_name1\r\n                                                , [User].usr_name\r\n                                                , ChartOfAccount.coa_code, ChartOfAccount.coa_name\r\n                                                from Donation\r\n                                                left join Listings Method on Method._auto_id = Donation.don_method_auto_id\r\n                                                left join Listings Type on Type._auto_id = Donation.don_type_auto_id\r\n                                                left join Customer on Customer._auto_id = Donation.don_cus_auto_id\r\n                                                left join Company on Company._auto_id = Donation.don_comp_auto_id\r\n                                                left join Donee on Donee._auto_id = Donation.don_doe_auto_id\r\n                                                left join [User] on [User]._auto_id = Donation.don_usr_auto_id\r\n                                                left join ChartOfAccount on ChartOfAccount._auto_id = Donation.don_coa_auto_id\r\n                                                \r\n                                                {_Where}\r\n\r\n                                                order by Donation.don_code";
            DataTable _DataTable = Common.DBController.Fill(_Sql);
            // An expression column that shows a fixed mark when don_status is 1 and an empty
            // string otherwise.
            _DataTable.Columns.Add("isok", typeof(string), "iif(don_status=1,'是','')");
            _Grid.DataSource = new DataView(_DataTable);
            try
            {
                _GridView.FocusedRowHandle = _GridView.GetRowHandle(dataSourceRowIndex);
            }
            catch (Exception)
            {
            }
            if (_Grid.FindForm() != null)
            {
                _Grid.FindForm().Cursor = Cursors.Default;
            }
        };
        // Each search from the panel reruns the whole query with the panel's current values.
        _Search.OnSearch += delegate {
            _ReloadData();
        };
        _GridView.BeginUpdate();
        Common.AddNewColumn(_GridView, "捐款編號", "don_code", 120, DevExpress.Utils.FormatType.None, "", DevExpress.Utils.HorzAlignment.Near);
        Common.AddNewColumn(_GridView, "組別編號", "don_number1", 140, DevExpress.Utils.FormatType.None, "", DevExpress.Utils.HorzAlignment.Near);
        Common.AddNewColumn(_GridView, "日期", "don_date", 100, DevExpress.Utils.FormatType.DateTime, "yyyy/MM/dd", DevExpress.Utils.HorzAlignment.Center);
        Common.AddNewColumn(_GridView, "金額", "don_amount", 120, DevExpress.Utils.FormatType.Numeric, "n2", DevExpress.Utils.HorzAlignment.Far);
        Common.AddNewColumn(_GridView, "收據抬頭", "don_name", 150, DevExpress.Utils.FormatType.None, "", DevExpress.Utils.HorzAlignment.Near);
        Common.AddNewColumn(_GridView, "統一編號", "cus_code", 120, DevExpress.Utils.FormatType.None, "", DevExpress.Utils.HorzAlignment.Near);
        Common.AddNewColumn(_GridView, "會員名稱", "cus_name", 150, DevExpress.Utils.FormatType.None, "", DevExpress.Utils.HorzAlignment.Near);
        Common.AddNewColumn(_GridView, "項目編號", "coa_code", 100, DevExpress.Utils.FormatType.None, "", DevExpress.Utils.HorzAlignment.Near);
        Common.AddNewColumn(_GridView, "項目名稱", "coa_name", 150, DevExpress.Utils.FormatType.None, "", DevExpress.Utils.HorzAlignment.Near);
        Common.AddNewColumn(_GridView, "成功", "isok", 80, DevExpress.Utils.FormatType.None, "", DevExpress.Utils.HorzAlignment.Center);
        Common.AddNewColumn(_GridView, "備註", "don_remark", 300, DevExpress.Utils.FormatType.None, "", DevExpress.Utils.HorzAlignment.Near);
        // The footer counts the rows in view under the don_code column.
        _GridView.Columns["don_code"].Summary.Add(DevExpress.Data.SummaryItemType.Count, "don_code", "{0:n0}");
        _GridView.EndUpdate();
        // Each action checks its permission key again at click time, and reloads the grid only
        // when the edit dialog or the delete reports success.
        Action _AddAction = delegate
        {
            if (Common.CheckUserKey("donation-add") && ShowEditForm(null))
            {
                _ReloadData();
            }
        };
        Action _EditAction = delegate
        {
            if (Common.CheckUserKey("donation-edit") && _GridView.GetDataRow(_GridView.FocusedRowHandle) != null && ShowEditForm(_GridView.GetDataRow(_GridView.FocusedRowHandle)))
            {
                _ReloadData();
            }
        };
        Action _DeleteAction = delegate
        {
            if (Common.CheckUserKey("donation-delete") && _GridView.GetDataRow(_GridView.FocusedRowHandle) != null && Common.DeleteRecord("Donation", Convert.ToInt64(_GridView.GetDataRow(_GridView.FocusedRowHandle)["_auto_id"])))
            {
                _ReloadData();
            }
        };
        _GridView.DoubleClick += delegate
        {
            _EditAction();
        };
        // The buttons receive the permission results as they stand when the form is built;
        // ShowDialog blocks until the list is closed, and the using block then disposes the form.
        using (editform _ListForm = new editform())
        {
            _ListForm.ButtonPanelDockStyle = DockStyle.Top;
            _ListForm.Width = 1000;
            _ListForm.Height = 650;
            _ListForm.Text = pCaption;
            _ListForm.AddButton("加入", "add", Keys.F2, pImmediateClose: true, delegate
            {
                _AddAction();
            }, null, Common.CheckUserKey("donation-add"));
            _ListForm.AddButton("更改", "edit", Keys.F3, pImmediateClose: true, delegate
            {
                _EditAction();
            }, null, Common.CheckUserKey("donation-edit"));
            _ListForm.AddButton("刪除", "delete", Keys.F4, pImmediateClose: true, delegate
            {
                _DeleteAction();
            }, null, Common.CheckUserKey("donation-delete"));
            _ListForm.AddButton("列印收據", "print", Keys.None, pImmediateClose: true, delegate
            {
                // Prints a receipt for the focused row only; with no row focused, nothing happens.
                DataRow _SelectedRow = _GridView.GetDataRow(_GridView.FocusedRowHandle);
                if (_SelectedRow != null)
                {
                    Report.Donation.DonationReceipt.PrintReport(Convert.ToInt64(_SelectedRow["_auto_id"]), "列印收據", true);
                }
            }, null, Common.CheckUserKey("donation-print"));
            _ListForm.AddButton("匯入", "save", Keys.None, pImmediateClose: true, delegate
            {
                using (ImportDonationForm importDonationForm = new ImportDonationForm())
                {
                    importDonationForm.Text = "匯入捐款";
                    if (importDonationForm.ShowDialog() == DialogResult.OK)
                    {
                    }
                }
            }, null, Common.CheckUserKey("donation-import"));
            _ListForm.AddButton("說明", "help", Keys.F1, pImmediateClose: true);
            _ListForm.AddButton("關閉", "cancel", Keys.F12, pImmediateClose: true, delegate
            {
                _ListForm.Close();
            });
            _ListForm.RefreshButton();
            _ListForm.AddContent(_Grid, pScrollable: false);
            _ListForm.AddSearch(_Search);
            _ListForm.ShowDialog();
        }
    }

    /// <summary>
    /// Hosts a new DonationEdit in an editform. Returns true only when the form closes with
    /// DialogResult.OK, which OnSaveData sets after a successful save; the close button sets no
    /// result, so it returns false.
    /// </summary>
    public static bool ShowEditForm(DataRow pDataRow)
    {
        bool result = false;
        DonationEdit donationEdit = new DonationEdit();
        if (pDataRow != null)
        {
            donationEdit.LoadData(pDataRow);
        }
        else
        {
            donationEdit.ClearData();
        }
        using (editform _ListForm = new editform())
        {
            _ListForm.ButtonPanelDockStyle = DockStyle.Bottom;
            _ListForm.Text = "捐款資料";
            _ListForm.AddButton("說明", "help", Keys.F1, pImmediateClose: true);
            // The save button runs OnSaveData, which finds this control again through
            // e.ContentControl.
            _ListForm.AddButton("儲存", "save", Keys.F4, pImmediateClose: false, OnSaveData);
            _ListForm.AddButton("關閉", "cancel", Keys.F12, pImmediateClose: false, delegate
            {
                _ListForm.Close();
            });
            _ListForm.RefreshButton();
            _ListForm.AddContent(donationEdit, pScrollable: true);
            if (_ListForm.ShowDialog() == DialogResult.OK)
            {
                result = true;
            }
        }
        return result;
    }

    /// <summary>
    /// Saves the DonationEdit hosted in the clicked form. When validation or the save fails, this
    /// handler sets no dialog result.
    /// </summary>
    public static void OnSaveData(object sender, ButtonClickArgs e)
    {
        if (e.ContentControl is DonationEdit donationEdit && donationEdit.IsValid())
        {
            long pNewAutoID = -1L;
            if (donationEdit.SaveData(ref pNewAutoID))
            {
                // The receipt prompt appears only after a successful save, and it prints with the
                // id SaveData returned: the new id for inserts, the existing id for updates.
                if (Common.ShowMessage("是否列印收據？", SeasonWorkshopCore.General.Message.MessageType.YesNo) == DialogResult.OK)
                {
                    Report.Donation.DonationReceipt.PrintReport(pNewAutoID, "列印收據", true);
                }
                // This OK result is what makes ShowEditForm return true and the listing reload.
                e.MainForm.DialogResult = DialogResult.OK;
            }
        }
    }

    private void aCustomerSelect_Click(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// A picked donee replaces both the id field and the read-only name box; cancelling leaves them
    /// unchanged.
    /// </summary>
    private void aDoneeSelect_Click(object sender, EventArgs e)
    {
        DataRow _SelectedRow = Donee.OnShowListing("選擇受助人", pEnableAdd: true);
        if (_SelectedRow != null)
        {
            DoneeAutoID = Convert.ToInt64(_SelectedRow["_auto_id"]);
            aDoneeName.Text = _SelectedRow["doe_name1"].ToString();
        }
    }

    /// <summary>
    /// A picked company replaces both CompanyAutoID and the read-only name box; cancelling leaves
    /// them unchanged.
    /// </summary>
    private void aCompanySelect_Click(object sender, EventArgs e)
    {
        DataRow _SelectedRow = Company.OnShowListing("選擇機構", pEnableAdd: true);
        if (_SelectedRow != null)
        {
            CompanyAutoID = Convert.ToInt64(_SelectedRow["_auto_id"]);
            aCompanyName.Text = _SelectedRow["comp_name1"].ToString();
        }
    }

    private void aCustomerClear_Click(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Resets to -1, the value SaveData writes for no donee.
    /// </summary>
    private void aDoneeClear_Click(object sender, EventArgs e)
    {
        DoneeAutoID = -1L;
        aDoneeName.Text = "";
    }

    /// <summary>
    /// Resets to -1, the value SaveData writes for no company.
    /// </summary>
    private void aCompanyClear_Click(object sender, EventArgs e)
    {
        CompanyAutoID = -1L;
        aCompanyName.Text = "";
    }

    /// <summary>
    /// Keeps aNumber2 equal to aCode whenever the code changes; LoadData relies on its own order of
    /// steps to restore a different stored don_number2.
    /// </summary>
    private void aCode_TextChanged(object sender, EventArgs e)
    {
        aNumber2.Text = aCode.Text;
    }

    /// <summary>
    /// Only new records get aNumber1 regenerated from the picked date; existing records keep their
    /// stored group code when the date is edited.
    /// </summary>
    private void aDate_EditValueChanged(object sender, EventArgs e)
    {
        if (CurrentDataRow == null)
        {
            aNumber1.Text = Common.GetInvoiceGroupCode(aDate.DateTime, true, false);
        }

    }

    private void aCustomerCode_Leave(object sender, EventArgs e)
    {
        // Leaving the box looks the code up without opening the browse dialog.
        LoadCustomerName(pEmptyBrowse: false);
    }

    /// <summary>
    /// Looks up the typed customer code by exact match and fills the id, the name and the code as
    /// stored; when several rows match, the first one wins.
    /// </summary>
    private void LoadCustomerName(bool pEmptyBrowse)
    {
        if (!string.IsNullOrEmpty(aCustomerCode.Text))
        {
            DataTable _Result = Common.DBController.Fill(string.Format("select Customer._auto_id , Customer.cus_code, Customer.cus_name \r\n                                                                                from Customer where Customer.cus_code = '{0}'", Common.ReplaceSqlQuote(aCustomerCode.Text)));
            if (_Result.Rows.Count > 0)
            {
                aCustomer.AutoID = Convert.ToInt64(_Result.Rows[0]["_auto_id"]);
                aCustomer.ItemName = _Result.Rows[0]["cus_name"].ToString();
                aCustomerCode.Text = _Result.Rows[0]["cus_code"].ToString();
            }
            else if (pEmptyBrowse)
            {
                // With pEmptyBrowse set, an unknown code opens the browse dialog instead of
                // clearing the selection.
                aCustomer.PerformBrowse();
            }
            else
            {
                // When leaving the box, an unknown code clears the selection, so the previous
                // customer id is not saved against the new code.
                aCustomer.Clear();
            }
        }
        else if (pEmptyBrowse)
        {
            // An empty code opens the browse dialog only on Enter; leaving an empty box changes
            // nothing.
            aCustomer.PerformBrowse();
        }
    }

    private void aCOACode_Leave(object sender, EventArgs e)
    {
        LoadCOAName(pEmptyBrowse: false);
    }

    /// <summary>
    /// Same lookup as LoadCustomerName, run against ChartOfAccount.coa_code, with the same
    /// difference between Enter and leaving the box.
    /// </summary>
    private void LoadCOAName(bool pEmptyBrowse)
    {
        if (!string.IsNullOrEmpty(aCOACode.Text))
        {
            DataTable _Result = Common.DBController.Fill(string.Format("select ChartOfAccount._auto_id , ChartOfAccount.coa_code, ChartOfAccount.coa_name \r\n                                                                                from ChartOfAccount where ChartOfAccount.coa_code = '{0}'", Common.ReplaceSqlQuote(aCOACode.Text)));
            if (_Result.Rows.Count > 0)
            {
                aCOA.AutoID = Convert.ToInt64(_Result.Rows[0]["_auto_id"]);
                aCOA.ItemName = _Result.Rows[0]["coa_name"].ToString();
                aCOACode.Text = _Result.Rows[0]["coa_code"].ToString();
            }
            else if (pEmptyBrowse)
            {
                aCOA.PerformBrowse();
            }
            else
            {
                aCOA.Clear();
            }
        }
        else if (pEmptyBrowse)
        {
            aCOA.PerformBrowse();
        }
    }

    private void aCustomerCode_TextChanged(object sender, EventArgs e)
    {
    }

    private void aCustomerCode_KeyDown(object sender, KeyEventArgs e)
    {
        // Enter runs the lookup with browsing, so an empty or unknown code opens the customer
        // picker.
        if (e.KeyCode == Keys.Return)
        {
            LoadCustomerName(pEmptyBrowse: true);
        }
    }

    private void aCOACode_KeyDown(object sender, KeyEventArgs e)
    {
        // Enter runs the lookup with browsing, so an empty or unknown code opens the chart of
        // accounts picker.
        if (e.KeyCode == Keys.Return)
        {
            LoadCOAName(pEmptyBrowse: true);
        }
    }

    /// <summary>
    /// Disposes the designer's component container before the base control.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Designer layout. It hides panel1, which holds the donee, company, type and card type
    /// controls, and also hides aMethod, aNumber2 and their labels, and disables aCode; Init later
    /// replaces the listing captions and types set here.
    /// </summary>
    private void InitializeComponent()
    {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DonationEdit));
            this.aIsOk = new System.Windows.Forms.CheckBox();
            this.aDate = new DevExpress.XtraEditors.DateEdit();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.aRemark = new System.Windows.Forms.TextBox();
            this.label29 = new System.Windows.Forms.Label();
            this.aCustomerCode = new System.Windows.Forms.TextBox();
            this.aReceiptName = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.aCode = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.aDoneeName = new System.Windows.Forms.TextBox();
            this.label11 = new System.Windows.Forms.Label();
            this.aCompanyName = new System.Windows.Forms.TextBox();
            this.label13 = new System.Windows.Forms.Label();
            this.aNumber1 = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.aNumber2 = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.aUser = new System.Windows.Forms.TextBox();
            this.label12 = new System.Windows.Forms.Label();
            this.aPrintDate = new System.Windows.Forms.TextBox();
            this.aAmount = new memdb.controls.numberinput();
            this.label14 = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.aPaymentRef = new System.Windows.Forms.TextBox();
            this.label16 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.aCompanySelect = new memdb.controls.button();
            this.aCompanyClear = new memdb.controls.button();
            this.aDoneeSelect = new memdb.controls.button();
            this.aCardType = new ListingCommand();
            this.aDoneeClear = new memdb.controls.button();
            this.aType = new ListingCommand();
            this.label17 = new System.Windows.Forms.Label();
            this.aCOACode = new System.Windows.Forms.TextBox();
            this.aCOA = new BrowseEdit();
            this.aCustomer = new BrowseEdit();
            this.aMethod = new ListingCommand();
            ((System.ComponentModel.ISupportInitialize)(this.aDate.Properties.CalendarTimeProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.aDate.Properties)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // aIsOk
            // 
            this.aIsOk.AutoSize = true;
            this.aIsOk.Checked = true;
            this.aIsOk.CheckState = System.Windows.Forms.CheckState.Checked;
            this.aIsOk.Location = new System.Drawing.Point(315, 15);
            this.aIsOk.Name = "aIsOk";
            this.aIsOk.Size = new System.Drawing.Size(124, 24);
            this.aIsOk.TabIndex = 1;
            this.aIsOk.Text = "捐款是否成功";
            this.aIsOk.UseVisualStyleBackColor = true;
            // 
            // aDate
            // 
            this.aDate.EditValue = new System.DateTime(2018, 7, 5, 11, 11, 6, 0);
            this.aDate.Location = new System.Drawing.Point(103, 52);
            this.aDate.Name = "aDate";
            this.aDate.Properties.AllowNullInput = DevExpress.Utils.DefaultBoolean.True;
            this.aDate.Properties.Appearance.Font = new System.Drawing.Font("Microsoft JhengHei UI", 12F);
            this.aDate.Properties.Appearance.Options.UseFont = true;
            this.aDate.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.aDate.Properties.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.aDate.Properties.DisplayFormat.FormatString = "yyyy/MM/dd";
            this.aDate.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            this.aDate.Properties.EditFormat.FormatString = "yyyy/MM/dd";
            this.aDate.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            this.aDate.Properties.Mask.EditMask = "yyyy/MM/dd";
            this.aDate.Properties.NullText = " ";
            this.aDate.Size = new System.Drawing.Size(134, 26);
            this.aDate.TabIndex = 3;
            this.aDate.EditValueChanged += new System.EventHandler(this.aDate_EditValueChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(14, 62);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(77, 20);
            this.label5.TabIndex = 107;
            this.label5.Text = "捐款類別:";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(311, 463);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(77, 20);
            this.label4.TabIndex = 106;
            this.label4.Text = "捐款方法:";
            this.label4.Visible = false;
            // 
            // aRemark
            // 
            this.aRemark.Location = new System.Drawing.Point(103, 287);
            this.aRemark.Multiline = true;
            this.aRemark.Name = "aRemark";
            this.aRemark.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.aRemark.Size = new System.Drawing.Size(622, 158);
            this.aRemark.TabIndex = 12;
            // 
            // label29
            // 
            this.label29.AutoSize = true;
            this.label29.Location = new System.Drawing.Point(9, 284);
            this.label29.Name = "label29";
            this.label29.Size = new System.Drawing.Size(45, 20);
            this.label29.TabIndex = 105;
            this.label29.Text = "備註:";
            // 
            // aCustomerCode
            // 
            this.aCustomerCode.Location = new System.Drawing.Point(103, 91);
            this.aCustomerCode.Name = "aCustomerCode";
            this.aCustomerCode.Size = new System.Drawing.Size(158, 28);
            this.aCustomerCode.TabIndex = 4;
            this.aCustomerCode.TextChanged += new System.EventHandler(this.aCustomerCode_TextChanged);
            this.aCustomerCode.KeyDown += new System.Windows.Forms.KeyEventHandler(this.aCustomerCode_KeyDown);
            this.aCustomerCode.Leave += new System.EventHandler(this.aCustomerCode_Leave);
            // 
            // aReceiptName
            // 
            this.aReceiptName.Location = new System.Drawing.Point(103, 166);
            this.aReceiptName.Name = "aReceiptName";
            this.aReceiptName.Size = new System.Drawing.Size(362, 28);
            this.aReceiptName.TabIndex = 8;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(9, 170);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(77, 20);
            this.label1.TabIndex = 21;
            this.label1.Text = "收據抬頭:";
            // 
            // aCode
            // 
            this.aCode.Enabled = false;
            this.aCode.Location = new System.Drawing.Point(535, 13);
            this.aCode.Name = "aCode";
            this.aCode.Size = new System.Drawing.Size(192, 28);
            this.aCode.TabIndex = 2;
            this.aCode.TextChanged += new System.EventHandler(this.aCode_TextChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(450, 17);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(77, 20);
            this.label3.TabIndex = 100;
            this.label3.Text = "捐款編號:";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(9, 94);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(77, 20);
            this.label9.TabIndex = 104;
            this.label9.Text = "統一編號:";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(14, 14);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(61, 20);
            this.label10.TabIndex = 104;
            this.label10.Text = "受助人:";
            // 
            // aDoneeName
            // 
            this.aDoneeName.Location = new System.Drawing.Point(110, 10);
            this.aDoneeName.Name = "aDoneeName";
            this.aDoneeName.ReadOnly = true;
            this.aDoneeName.Size = new System.Drawing.Size(203, 28);
            this.aDoneeName.TabIndex = 8;
            this.aDoneeName.TabStop = false;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(14, 37);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(77, 20);
            this.label11.TabIndex = 104;
            this.label11.Text = "流向機構:";
            // 
            // aCompanyName
            // 
            this.aCompanyName.Location = new System.Drawing.Point(110, 33);
            this.aCompanyName.Name = "aCompanyName";
            this.aCompanyName.ReadOnly = true;
            this.aCompanyName.Size = new System.Drawing.Size(203, 28);
            this.aCompanyName.TabIndex = 11;
            this.aCompanyName.TabStop = false;
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(9, 55);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(45, 20);
            this.label13.TabIndex = 107;
            this.label13.Text = "日期:";
            // 
            // aNumber1
            // 
            this.aNumber1.Location = new System.Drawing.Point(103, 13);
            this.aNumber1.Name = "aNumber1";
            this.aNumber1.Size = new System.Drawing.Size(192, 28);
            this.aNumber1.TabIndex = 0;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(9, 17);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(77, 20);
            this.label6.TabIndex = 112;
            this.label6.Text = "組別編號:";
            // 
            // aNumber2
            // 
            this.aNumber2.Location = new System.Drawing.Point(569, 241);
            this.aNumber2.Name = "aNumber2";
            this.aNumber2.Size = new System.Drawing.Size(158, 28);
            this.aNumber2.TabIndex = 15;
            this.aNumber2.Visible = false;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(479, 245);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(77, 20);
            this.label7.TabIndex = 114;
            this.label7.Text = "收據編號:";
            this.label7.Visible = false;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(479, 171);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(61, 20);
            this.label8.TabIndex = 13;
            this.label8.Text = "經手人:";
            // 
            // aUser
            // 
            this.aUser.Location = new System.Drawing.Point(569, 167);
            this.aUser.Name = "aUser";
            this.aUser.ReadOnly = true;
            this.aUser.Size = new System.Drawing.Size(158, 28);
            this.aUser.TabIndex = 13;
            this.aUser.TabStop = false;
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(479, 208);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(77, 20);
            this.label12.TabIndex = 18;
            this.label12.Text = "列印日期:";
            // 
            // aPrintDate
            // 
            this.aPrintDate.Location = new System.Drawing.Point(569, 204);
            this.aPrintDate.Name = "aPrintDate";
            this.aPrintDate.ReadOnly = true;
            this.aPrintDate.Size = new System.Drawing.Size(158, 28);
            this.aPrintDate.TabIndex = 14;
            this.aPrintDate.TabStop = false;
            // 
            // aAmount
            // 
            this.aAmount.AllowDecimal = true;
            this.aAmount.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.aAmount.Location = new System.Drawing.Point(103, 203);
            this.aAmount.Name = "aAmount";
            this.aAmount.Size = new System.Drawing.Size(158, 28);
            this.aAmount.TabIndex = 9;
            this.aAmount.Text = "0";
            this.aAmount.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(9, 207);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(45, 20);
            this.label14.TabIndex = 116;
            this.label14.Text = "金額:";
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(14, 96);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(93, 20);
            this.label15.TabIndex = 118;
            this.label15.Text = "信用卡類別:";
            // 
            // aPaymentRef
            // 
            this.aPaymentRef.Location = new System.Drawing.Point(103, 245);
            this.aPaymentRef.Name = "aPaymentRef";
            this.aPaymentRef.Size = new System.Drawing.Size(317, 28);
            this.aPaymentRef.TabIndex = 11;
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(9, 245);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(77, 20);
            this.label16.TabIndex = 120;
            this.label16.Text = "参考編號:";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.label11);
            this.panel1.Controls.Add(this.aCompanyName);
            this.panel1.Controls.Add(this.aCompanySelect);
            this.panel1.Controls.Add(this.aCompanyClear);
            this.panel1.Controls.Add(this.aDoneeName);
            this.panel1.Controls.Add(this.label10);
            this.panel1.Controls.Add(this.aDoneeSelect);
            this.panel1.Controls.Add(this.aCardType);
            this.panel1.Controls.Add(this.aDoneeClear);
            this.panel1.Controls.Add(this.label15);
            this.panel1.Controls.Add(this.label5);
            this.panel1.Controls.Add(this.aType);
            this.panel1.Location = new System.Drawing.Point(449, 277);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(276, 28);
            this.panel1.TabIndex = 16;
            this.panel1.Visible = false;
            // 
            // aCompanySelect
            // 
            this.aCompanySelect.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("aCompanySelect.BackgroundImage")));
            this.aCompanySelect.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.aCompanySelect.Caption = "搜尋機構";
            this.aCompanySelect.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.aCompanySelect.Font = new System.Drawing.Font("Microsoft JhengHei UI", 12F);
            this.aCompanySelect.Key = null;
            this.aCompanySelect.Location = new System.Drawing.Point(319, 33);
            this.aCompanySelect.Name = "aCompanySelect";
            this.aCompanySelect.ShortcutKey = System.Windows.Forms.Keys.None;
            this.aCompanySelect.Size = new System.Drawing.Size(108, 28);
            this.aCompanySelect.TabIndex = 12;
            this.aCompanySelect.TabStop = false;
            this.aCompanySelect.Text = "搜尋機構";
            this.aCompanySelect.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.aCompanySelect.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.aCompanySelect.UseVisualStyleBackColor = false;
            this.aCompanySelect.WidthCount = 1;
            this.aCompanySelect.Click += new System.EventHandler(this.aCompanySelect_Click);
            // 
            // aCompanyClear
            // 
            this.aCompanyClear.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("aCompanyClear.BackgroundImage")));
            this.aCompanyClear.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.aCompanyClear.Caption = "X";
            this.aCompanyClear.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.aCompanyClear.Font = new System.Drawing.Font("Microsoft JhengHei UI", 12F);
            this.aCompanyClear.Key = null;
            this.aCompanyClear.Location = new System.Drawing.Point(433, 33);
            this.aCompanyClear.Name = "aCompanyClear";
            this.aCompanyClear.ShortcutKey = System.Windows.Forms.Keys.None;
            this.aCompanyClear.Size = new System.Drawing.Size(39, 28);
            this.aCompanyClear.TabIndex = 17;
            this.aCompanyClear.TabStop = false;
            this.aCompanyClear.Text = "X";
            this.aCompanyClear.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.aCompanyClear.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.aCompanyClear.UseVisualStyleBackColor = false;
            this.aCompanyClear.WidthCount = 1;
            this.aCompanyClear.Click += new System.EventHandler(this.aCompanyClear_Click);
            // 
            // aDoneeSelect
            // 
            this.aDoneeSelect.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("aDoneeSelect.BackgroundImage")));
            this.aDoneeSelect.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.aDoneeSelect.Caption = "搜尋受助人";
            this.aDoneeSelect.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.aDoneeSelect.Font = new System.Drawing.Font("Microsoft JhengHei UI", 12F);
            this.aDoneeSelect.Key = null;
            this.aDoneeSelect.Location = new System.Drawing.Point(319, 10);
            this.aDoneeSelect.Name = "aDoneeSelect";
            this.aDoneeSelect.ShortcutKey = System.Windows.Forms.Keys.None;
            this.aDoneeSelect.Size = new System.Drawing.Size(108, 28);
            this.aDoneeSelect.TabIndex = 9;
            this.aDoneeSelect.TabStop = false;
            this.aDoneeSelect.Text = "搜尋受助人";
            this.aDoneeSelect.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.aDoneeSelect.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.aDoneeSelect.UseVisualStyleBackColor = false;
            this.aDoneeSelect.WidthCount = 1;
            this.aDoneeSelect.Click += new System.EventHandler(this.aDoneeSelect_Click);
            // 
            // aCardType
            // 
            this.aCardType.Caption = "";
            this.aCardType.CheckSql = "";
            this.aCardType.CheckSqlList = ((System.Collections.Generic.List<string>)(resources.GetObject("aCardType.CheckSqlList")));
            this.aCardType.Font = new System.Drawing.Font("Microsoft JhengHei UI", 12F);
            this.aCardType.Location = new System.Drawing.Point(107, 88);
            this.aCardType.Margin = new System.Windows.Forms.Padding(5, 4, 5, 4);
            this.aCardType.Name = "aCardType";
            this.aCardType.SelectedValue = null;
            this.aCardType.ShowAmount = false;
            this.aCardType.Size = new System.Drawing.Size(320, 41);
            this.aCardType.TabIndex = 18;
            this.aCardType.Type = ListingType.Area;
            // 
            // aDoneeClear
            // 
            this.aDoneeClear.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("aDoneeClear.BackgroundImage")));
            this.aDoneeClear.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.aDoneeClear.Caption = "X";
            this.aDoneeClear.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.aDoneeClear.Font = new System.Drawing.Font("Microsoft JhengHei UI", 12F);
            this.aDoneeClear.Key = null;
            this.aDoneeClear.Location = new System.Drawing.Point(433, 10);
            this.aDoneeClear.Name = "aDoneeClear";
            this.aDoneeClear.ShortcutKey = System.Windows.Forms.Keys.None;
            this.aDoneeClear.Size = new System.Drawing.Size(39, 28);
            this.aDoneeClear.TabIndex = 12;
            this.aDoneeClear.TabStop = false;
            this.aDoneeClear.Text = "X";
            this.aDoneeClear.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.aDoneeClear.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.aDoneeClear.UseVisualStyleBackColor = false;
            this.aDoneeClear.WidthCount = 1;
            this.aDoneeClear.Click += new System.EventHandler(this.aDoneeClear_Click);
            // 
            // aType
            // 
            this.aType.Caption = "";
            this.aType.CheckSql = "";
            this.aType.CheckSqlList = ((System.Collections.Generic.List<string>)(resources.GetObject("aType.CheckSqlList")));
            this.aType.Font = new System.Drawing.Font("Microsoft JhengHei UI", 12F);
            this.aType.Location = new System.Drawing.Point(107, 55);
            this.aType.Margin = new System.Windows.Forms.Padding(5, 4, 5, 4);
            this.aType.Name = "aType";
            this.aType.SelectedValue = null;
            this.aType.ShowAmount = false;
            this.aType.Size = new System.Drawing.Size(320, 41);
            this.aType.TabIndex = 17;
            this.aType.Type = ListingType.Area;
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(9, 132);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(77, 20);
            this.label17.TabIndex = 125;
            this.label17.Text = "收款項目:";
            // 
            // aCOACode
            // 
            this.aCOACode.Location = new System.Drawing.Point(103, 129);
            this.aCOACode.Name = "aCOACode";
            this.aCOACode.Size = new System.Drawing.Size(158, 28);
            this.aCOACode.TabIndex = 6;
            this.aCOACode.KeyDown += new System.Windows.Forms.KeyEventHandler(this.aCOACode_KeyDown);
            this.aCOACode.Leave += new System.EventHandler(this.aCOACode_Leave);
            // 
            // aCOA
            // 
            this.aCOA.BrowseCaption = "搜尋項目";
            this.aCOA.Font = new System.Drawing.Font("Microsoft JhengHei UI", 12F);
            this.aCOA.ItemName = "";
            this.aCOA.ItemNameReadonly = true;
            this.aCOA.Location = new System.Drawing.Point(269, 126);
            this.aCOA.Margin = new System.Windows.Forms.Padding(5);
            this.aCOA.Name = "aCOA";
            this.aCOA.Size = new System.Drawing.Size(468, 36);
            this.aCOA.TabIndex = 7;
            this.aCOA.TabStop = false;
            // 
            // aCustomer
            // 
            this.aCustomer.BrowseCaption = "搜尋會員";
            this.aCustomer.Font = new System.Drawing.Font("Microsoft JhengHei UI", 12F);
            this.aCustomer.ItemName = "";
            this.aCustomer.ItemNameReadonly = true;
            this.aCustomer.Location = new System.Drawing.Point(269, 88);
            this.aCustomer.Margin = new System.Windows.Forms.Padding(5);
            this.aCustomer.Name = "aCustomer";
            this.aCustomer.Size = new System.Drawing.Size(468, 36);
            this.aCustomer.TabIndex = 5;
            this.aCustomer.TabStop = false;
            // 
            // aMethod
            // 
            this.aMethod.Caption = "";
            this.aMethod.CheckSql = "";
            this.aMethod.CheckSqlList = ((System.Collections.Generic.List<string>)(resources.GetObject("aMethod.CheckSqlList")));
            this.aMethod.Font = new System.Drawing.Font("Microsoft JhengHei UI", 12F);
            this.aMethod.Location = new System.Drawing.Point(391, 452);
            this.aMethod.Margin = new System.Windows.Forms.Padding(5, 4, 5, 4);
            this.aMethod.Name = "aMethod";
            this.aMethod.SelectedValue = null;
            this.aMethod.ShowAmount = false;
            this.aMethod.Size = new System.Drawing.Size(320, 41);
            this.aMethod.TabIndex = 10;
            this.aMethod.Type = ListingType.Area;
            this.aMethod.Visible = false;
            // 
            // DonationEdit
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(10F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.aCOACode);
            this.Controls.Add(this.aCOA);
            this.Controls.Add(this.aCustomer);
            this.Controls.Add(this.label17);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.aPaymentRef);
            this.Controls.Add(this.label16);
            this.Controls.Add(this.label14);
            this.Controls.Add(this.aAmount);
            this.Controls.Add(this.aNumber2);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.aNumber1);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.aIsOk);
            this.Controls.Add(this.aDate);
            this.Controls.Add(this.label13);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label29);
            this.Controls.Add(this.aPrintDate);
            this.Controls.Add(this.label12);
            this.Controls.Add(this.aUser);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.aCustomerCode);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.aReceiptName);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.aCode);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.aMethod);
            this.Controls.Add(this.aRemark);
            this.Font = new System.Drawing.Font("Microsoft JhengHei UI", 12F);
            this.Margin = new System.Windows.Forms.Padding(5);
            this.Name = "DonationEdit";
            this.Size = new System.Drawing.Size(742, 501);
            ((System.ComponentModel.ISupportInitialize)(this.aDate.Properties.CalendarTimeProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.aDate.Properties)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

    }
}
