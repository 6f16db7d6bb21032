/*
 * A user control for viewing and editing one flat record. It also covers that record's car
 * registration details, car rental contract, contacts, maintenance costs, auto-pay rules and
 * remarks. The constructor builds the two CaptionEdit panels from GetCarControlList and loads the
 * building and owner lookups. It also sets up the sales-type and bank listing commands. Per-record
 * loaders then query Common.DBController by the flat's auto id and push the rows into the
 * controls, with -1 meaning a record that has no rows yet. Remark boxes exist only after
 * InitRemark registers their field names. Until then, SetRemarkValue and GetRemarkValue do nothing
 * or return "" for those names.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Windows.Forms;
using memdb;
using rental.General;

namespace rental.Master
{
    public partial class FlatEdit : UserControl
    {
        #region Fields

        /// <summary>
        /// Contract list for the car rental tab, created in the constructor and docked into panel2.
        /// Its row double-click is routed to the edit-contract button.
        /// </summary>
        private FlatCarContractGridControl _FlatContractGrid = null;
        /// <summary>
        /// Second caption panel, laid out from GetCarControlList(false) in three columns. It is
        /// placed on aCarContractTabPage, and its fields and the nested children under "31_caption"
        /// are filled by LoadRefControlData.
        /// </summary>
        private rental.General.CaptionEdit _CarRentalEdit = new rental.General.CaptionEdit();
        public DataRow CurrentDataRow = null;
        /// <summary>
        /// Replaced by a freshly queried table on every LoadDetail call. The contact grid is bound
        /// through a new DataView over it, so rows added or edited in the grid change this table.
        /// </summary>
        public DataTable ContactDetail = null;
        public EventType Type = EventType.Flat;
        private bool _Loading = false;

        /// <summary>
        /// Maps a remark field name, such as "ref_remark1", to the multiline TextBox that
        /// InitRemark created for it. InitRemark clears it, and SetRemarkValue and GetRemarkValue
        /// look names up in it.
        /// </summary>
        public Dictionary<string, TextBox> RemarkInputList = new Dictionary<string, TextBox> { };

        #endregion

        #region Methods

        /// <summary>
        /// InitializeComponent must run first, because every step after it uses designer-created
        /// controls. The remaining steps bind the contact columns, add the contract grid and car
        /// panel, and load the lookups. They also configure the listing commands and finally call
        /// ClearData and RefreshDateFormat.
        /// </summary>
        public FlatEdit()
        {
            InitializeComponent();

            Common.SetApperance(aMainTab, this.Font);

            // With auto-generation off, only the three designer columns appear, even though
            // LoadDetail returns every FlatContact column. lst_name comes from the Listings join
            // in that query.
            aContact.AutoGenerateColumns = false;
            aContactName.DataPropertyName = "flc_contact";
            aContactDepartment.DataPropertyName = "lst_name";
            aContactTel.DataPropertyName = "flc_tel1";

            _FlatContractGrid = new FlatCarContractGridControl();
            _FlatContractGrid.Dock = DockStyle.Fill;
            // Double-clicking a contract row reuses the edit button's Click handler through
            // PerformClick, so both paths run the same edit logic.
            _FlatContractGrid.RowDoubleClicked += (s, e) =>
            {
                aEditContract.PerformClick();
            };
            this.panel2.Controls.Add(_FlatContractGrid);
            this.aCarContractTabPage.Controls.Add(_CarRentalEdit);
            _CarRentalEdit.Dock = DockStyle.Fill;

            LoadBuilding();
            // The owner list is loaded for EventType.Flat here. LoadOwner is public and can reload
            // both owner combos for another type.
            LoadOwner(EventType.Flat);
            InitRefControlEdit();

            aSalesType.Caption = "銷售類別";
            aSalesType.Type = ListingType.SalesType;
            // The {0} placeholder takes a sales-type listing auto id. The query finds Flat rows
            // whose flat_lst_auto_id points at it.
            aSalesType.CheckSql = "select * from Flat where flat_lst_auto_id = {0}";
            aSalesType.LoadData(false);

            aBank.Caption = "按揭銀行";
            aBank.Type = ListingType.Bank;
            // A bank listing is checked against three tables: the CheckSql query covers
            // FlatMortgage, and the two CheckSqlList entries cover FlatPayment and PaymentLot.
            // Each query uses the same {0} id placeholder.
            aBank.CheckSql = "select * from FlatMortgage where mor_bank_auto_id = {0}";
            aBank.CheckSqlList.Add("select * from FlatPayment where flp_bank_auto_id = {0}");
            aBank.CheckSqlList.Add("select * from PaymentLot where plot_bank_auto_id = {0}");
            aBank.LoadData(false);
            // The bank selector's command buttons are hidden, so this tab only picks an existing
            // bank listing.
            aBank.SetCommandVisible(false);

            aPaymentGrid.FilterVisible = true;
            aPaymentGrid.LoadChartOfAccount();

            aDateRegister.Value = new DateTime(2000, 1, 1);
            aDateAudit.Value = new DateTime(2000, 1, 1);

            ClearData();
            RefreshDateFormat();
        }

        /// <summary>
        /// Clearing ControlInfoList first means a repeated call drops any earlier keys before
        /// copying the new definitions. ColumnCount must be set before LoadControlInfo lays the
        /// controls out. The basic list holds one NewColumn marker, which matches two columns. The
        /// contract list holds two markers, which matches three columns.
        /// </summary>
        private void InitRefControlEdit()
        {
            aMainCaptionEdit.ControlInfoList.Clear();
            foreach (var item in GetCarControlList(true))
            {
                aMainCaptionEdit.ControlInfoList[item.Key] = item.Value;
            }
            aMainCaptionEdit.ColumnCount = 2;
            aMainCaptionEdit.LoadControlInfo();

            _CarRentalEdit.ControlInfoList.Clear();
            foreach (var item in GetCarControlList(false))
            {
                _CarRentalEdit.ControlInfoList[item.Key] = item.Value;
            }
            _CarRentalEdit.ColumnCount = 3;
            _CarRentalEdit.LoadControlInfo();
        }

        /// <summary>
        /// Static, so other code can obtain the same layout without a FlatEdit instance. The
        /// numeric keys match the ref_N column suffixes that LoadRefControlData reads from FlatRef.
        /// Basic mode yields keys 6 to 19, and the other mode yields keys 25 to 39. Entries with
        /// non-numeric keys are layout markers or headings and are never filled from the database.
        /// </summary>
        public static Dictionary<string, CaptionEdit.ControlInfo> GetCarControlList(bool pBasic)
        {
            var result = new Dictionary<string, CaptionEdit.ControlInfo>();

            // Computed once, so every date field built in one call defaults to the same day. In a
            // .NET custom format the "/" is replaced by the current culture's date separator, so
            // the text is not always slash-separated.
            var nowDateString = DateTime.Now.ToString("yyyy/MM/dd");

            if (pBasic)
            {
                result["6"] = new CaptionEdit.ControlInfo("香港公司中文名稱:", "6", "") { ShowInList = true };
                result["7"] = new CaptionEdit.ControlInfo("香港公司英文名稱:", "7", "") { ShowInList = true };
                result["8"] = new CaptionEdit.ControlInfo("香港 BR:", "8", nowDateString) { ValueType = typeof(DateTime) };
                result["9"] = new CaptionEdit.ControlInfo("香港 CI:", "9", "");
                result["10"] = new CaptionEdit.ControlInfo("香港 CI 到期日:", "10", nowDateString) { ValueType = typeof(DateTime) };
                result["11"] = new CaptionEdit.ControlInfo("內承公司中文名稱:", "11", "") { ShowInList = true };
                result["12"] = new CaptionEdit.ControlInfo("內承公司英文名稱:", "12", "") { ShowInList = true };

                // Only the dictionary key needs to be unique for a NewColumn entry. Fields added
                // after it go into the next column.
                result["newcolumn"] = new CaptionEdit.NewColumn();

                result["13"] = new CaptionEdit.ControlInfo("審計報告:", "13", nowDateString) { ValueType = typeof(DateTime) };
                result["14"] = new CaptionEdit.ControlInfo("行駛證:", "14", nowDateString) { ValueType = typeof(DateTime) };
                result["15"] = new CaptionEdit.ControlInfo("批文:", "15", nowDateString) { ValueType = typeof(DateTime) };
                result["16"] = new CaptionEdit.ControlInfo("檔案冊:", "16", nowDateString) { ValueType = typeof(DateTime) };
                result["17"] = new CaptionEdit.ControlInfo("禁區紙:", "17", nowDateString) { ValueType = typeof(DateTime) };
                result["18"] = new CaptionEdit.ControlInfo("申報簿(黃色):", "18", nowDateString) { ValueType = typeof(DateTime) };
                result["19"] = new CaptionEdit.ControlInfo("海關簿(綠色):", "19", nowDateString) { ValueType = typeof(DateTime) };
            }
            else
            {
                result["25"] = new CaptionEdit.ControlInfo("租客名稱:", "25", "");
                result["26"] = new CaptionEdit.ControlInfo("身份證明文件:", "26", "");
                result["27"] = new CaptionEdit.ControlInfo("聯絡電話:", "27", "");
                // Key 38 is inserted between 27 and 28, so on-screen placement follows insertion
                // rather than numeric key order. The same holds for key 39 being placed before 34.
                result["38"] = new CaptionEdit.ControlInfo("聯絡電郵:", "38", "");
                result["28"] = new CaptionEdit.ControlInfo("聯絡地址:", "28", "") { TextRowCount = 4 };

                result["newcolumn1"] = new CaptionEdit.NewColumn();

                result["29"] = new CaptionEdit.ControlInfo("香港車輛號:", "29", "");
                result["30"] = new CaptionEdit.ControlInfo("香港車輛車主:", "30", "");
                
                // A caption-only heading whose fields hang under Children. Keys 31, 32 and 33 are
                // not top-level entries, so LoadRefControlData reaches them only through
                // GetChildControl.
                result["31_caption"] = new CaptionEdit.ControlInfo("中港牌登記司機", "31_caption", "") { CaptionOnly = true, LeftMargin = 10 };
                result["31_caption"].Children["31"] = new CaptionEdit.ControlInfo("正:", "31", "");
                result["31_caption"].Children["32"] = new CaptionEdit.ControlInfo("副:", "32", "");
                // Keys 32 and 33 share a caption but map to separate ref_32 and ref_33 columns.
                result["31_caption"].Children["33"] = new CaptionEdit.ControlInfo("副:", "33", "");

                result["newcolumn2"] = new CaptionEdit.NewColumn();

                result["39"] = new CaptionEdit.ControlInfo("買入價:", "39", "");
                result["34"] = new CaptionEdit.ControlInfo("租用年期:", "34", "");
                result["35"] = new CaptionEdit.ControlInfo("每月租金:", "35", "");
                result["36"] = new CaptionEdit.ControlInfo("已收按金:", "36", "");
                result["37"] = new CaptionEdit.ControlInfo("租約到期日:", "37", nowDateString) { ValueType = typeof(DateTime) };
            }

            return result;
        }

        /// <summary>
        /// Names not registered by InitRemark are ignored, so loaders can call this before or
        /// without remark tabs existing.
        /// </summary>
        public void SetRemarkValue(string pField, string pValue)
        {
            if (RemarkInputList.ContainsKey(pField))
            {
                RemarkInputList[pField].Text = pValue;
            }
        }

        /// <summary>
        /// Returns "" rather than null for an unregistered name, so callers can write the result
        /// straight into a string column.
        /// </summary>
        public string GetRemarkValue(string pField)
        {
            if (RemarkInputList.ContainsKey(pField))
            {
                return RemarkInputList[pField].Text;
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Each name gets its own TabPage in aExtraTab, and tab numbering starts at 2. For example,
        /// passing "ref_remark1", "ref_remark2" and "ref_remark3" creates tabs numbered 2, 3 and 4
        /// in that order. If a name is repeated, the dictionary keeps only the last TextBox, while
        /// both tabs stay in aExtraTab.
        /// </summary>
        public void InitRemark(params string[] pFieldList)
        {
            RemarkInputList.Clear();
            int count = 2;
            foreach (var item in pFieldList)
            {
                TextBox txt = new TextBox();
                TabPage tab = new TabPage(string.Format("備註 {0}", count++));
                tab.Padding = new System.Windows.Forms.Padding(3);

                txt.Multiline = true;
                txt.ScrollBars = ScrollBars.Both;
                txt.Dock = DockStyle.Fill;
                txt.Visible = true;

                tab.Controls.Add(txt);
                this.aExtraTab.TabPages.Add(tab);

                RemarkInputList[item] = txt;
            }
        }

        /// <summary>
        /// Fills aMainCaptionEdit through LoadSetting with caption/value pairs instead of
        /// ControlInfo objects. Two entries carry the caption "newcolumn", and ColumnCount is set
        /// to 3, matching the column-break pattern used by GetCarControlList.
        /// </summary>
        private void LoadRefEdit()
        {
            var list = new Dictionary<string, KeyValuePair<string, string>>();
            list["6"] = new KeyValuePair<string, string>("公司中文名稱:", "");
            list["7"] = new KeyValuePair<string, string>("公司英文名稱:", "");
            list["8"] = new KeyValuePair<string, string>("BR:", "");
            list["9"] = new KeyValuePair<string, string>("CI:", "");
            list["newcolumn1"] = new KeyValuePair<string, string>("newcolumn", "");

            list["1"] = new KeyValuePair<string, string>("機車車行駛證:", "");
            list["2"] = new KeyValuePair<string, string>("封閉道路許可證:", "");
            list["3"] = new KeyValuePair<string, string>("智能車載電子卡:", "");
            list["4"] = new KeyValuePair<string, string>("批文:", "");
            list["5"] = new KeyValuePair<string, string>("批文日期:", "");
            list["newcolumn2"] = new KeyValuePair<string, string>("newcolumn", "");

            list["10"] = new KeyValuePair<string, string>("行駛證:", "");
            list["11"] = new KeyValuePair<string, string>("禁區紙:", "");
            list["12"] = new KeyValuePair<string, string>("香港牌簿車牌號碼:", "");
            list["13"] = new KeyValuePair<string, string>("車主名稱:", "");

            aMainCaptionEdit.ColumnCount = 3;
            aMainCaptionEdit.LoadSetting(list);
        }

        /// <summary>
        /// Reads the first FlatRef row for the flat and copies each ref_N value as text into
        /// whichever control owns key N. It checks, for each N, the main panel, the car panel's top
        /// level and the car panel's child controls. When no row exists, the same controls and the
        /// remark boxes are set to "", so values from a previously shown flat do not remain.
        /// </summary>
        public void LoadRefControlData(long pAutoID)
        {
            var ds = Common.DBController.Fill(string.Format("select * from [FlatRef] where ref_flat_auto_id = {0}", pAutoID));
            if (ds.Rows.Count > 0)
            {
                // The range 1 to 40 covers every numeric key defined in GetCarControlList, the
                // highest being 39. A ref_N column is read only when some control has key N. For
                // example, i = 31 is not a top-level key of _CarRentalEdit, so only the
                // GetChildControl branch sets it.
                for (int i = 1; i <= 40; i++)
                {
                    if (aMainCaptionEdit.ControlInfoList.ContainsKey(i.ToString()))
                    {
                        // ToString turns a DBNull cell into "". RefreshValue is what moves the
                        // stored Value into the visible control.
                        aMainCaptionEdit.ControlInfoList[i.ToString()].Value = ds.Rows[0]["ref_" + i.ToString()].ToString();
                        aMainCaptionEdit.ControlInfoList[i.ToString()].RefreshValue();
                    }

                    if (_CarRentalEdit.ControlInfoList.ContainsKey(i.ToString()))
                    {
                        _CarRentalEdit.ControlInfoList[i.ToString()].Value = ds.Rows[0]["ref_" + i.ToString()].ToString();
                        _CarRentalEdit.ControlInfoList[i.ToString()].RefreshValue();
                    }

                    var child = _CarRentalEdit.GetChildControl(i.ToString());

                    if (child != null)
                    {
                        child.Value = ds.Rows[0]["ref_" + i.ToString()].ToString();
                        child.RefreshValue();
                    }
                }

                // These values appear only if InitRemark registered the same three names;
                // otherwise SetRemarkValue drops them.
                SetRemarkValue("ref_remark1", ds.Rows[0]["ref_remark1"].ToString());
                SetRemarkValue("ref_remark2", ds.Rows[0]["ref_remark2"].ToString());
                SetRemarkValue("ref_remark3", ds.Rows[0]["ref_remark3"].ToString());
            }
            else
            {
                for (int i = 1; i <= 40; i++)
                {
                    if (aMainCaptionEdit.ControlInfoList.ContainsKey(i.ToString()))
                    {
                        aMainCaptionEdit.ControlInfoList[i.ToString()].Value = "";
                        aMainCaptionEdit.ControlInfoList[i.ToString()].RefreshValue();
                    }

                    if (_CarRentalEdit.ControlInfoList.ContainsKey(i.ToString()))
                    {
                        _CarRentalEdit.ControlInfoList[i.ToString()].Value = "";
                        _CarRentalEdit.ControlInfoList[i.ToString()].RefreshValue();
                    }

                    var child = _CarRentalEdit.GetChildControl(i.ToString());

                    if (child != null)
                    {
                        child.Value = "";
                        child.RefreshValue();
                    }
                }

                SetRemarkValue("ref_remark1", "");
                SetRemarkValue("ref_remark2", "");
                SetRemarkValue("ref_remark3", "");
            }
        }

        /// <summary>
        /// Unlike LoadRefControlData, this writes only aMainCaptionEdit.TextBoxList entries with
        /// keys 1 to 20. The car contract panel and keys above 20 are left untouched.
        /// </summary>
        public void LoadRefData(long pAutoID)
        {
            var ds = Common.DBController.Fill(string.Format("select * from [FlatRef] where ref_flat_auto_id = {0}", pAutoID));
            if (ds.Rows.Count > 0)
            {
                for (int i = 1; i <= 20; i++)
                {
                    if (aMainCaptionEdit.TextBoxList.ContainsKey(i.ToString())) aMainCaptionEdit.TextBoxList[i.ToString()].Text = ds.Rows[0]["ref_" + i.ToString()].ToString();
                }
            }
            else
            {
                for (int i = 1; i <= 20; i++)
                {
                    if (aMainCaptionEdit.TextBoxList.ContainsKey(i.ToString())) aMainCaptionEdit.TextBoxList[i.ToString()].Text = "";
                }
            }
        }

        /// <summary>
        /// Only enabled buildings are listed, sorted by name. The selected value is the building's
        /// _auto_id.
        /// </summary>
        private void LoadBuilding()
        {
            var ds = Common.DBController.Fill("select * from [Building] where blg_enabled=1 order by blg_name");
            aArea.DataSource = ds;
            aArea.ValueMember = "_auto_id";
            aArea.DisplayMember = "blg_name";
        }

        /// <summary>
        /// The enum is cast to int to match the numeric own_type column. The same table supplies
        /// both owner combos, so they list identical owners.
        /// </summary>
        public void LoadOwner(EventType pType)
        {
            var ds = Common.DBController.Fill(string.Format("select * from [Owner] where own_enabled=1 and own_type = {0} order by own_name", (int)pType));
            aOwner.DataSource = ds;
            aOwner.ValueMember = "_auto_id";
            aOwner.DisplayMember = "own_name";

            aOwner2.DataSource = ds;
            aOwner2.ValueMember = "_auto_id";
            aOwner2.DisplayMember = "own_name";
        }

        /// <summary>
        /// For -1 the "where 1=0" query returns no rows but keeps the full joined schema. This lets
        /// the grid bind its columns and accept new contacts for a record that has no id yet. Both
        /// branches replace ContactDetail and create a new DataView.
        /// </summary>
        private void LoadDetail(long pAutoID)
        {
            if (pAutoID == -1)
            {
                ContactDetail = Common.DBController.Fill(string.Format(@"select FlatContact.*, Listings.lst_name  from FlatContact
                                                                    left join Listings on FlatContact.flc_depart_auto_id = Listings._auto_id
                                                                    where 1=0 order by flc_index", pAutoID));
                aContact.DataSource = new DataView(ContactDetail);
            }
            else
            {
                ContactDetail = Common.DBController.Fill(string.Format(@"select FlatContact.*, Listings.lst_name  from FlatContact
                                                                    left join Listings on FlatContact.flc_depart_auto_id = Listings._auto_id
                                                                    where flc_flat_auto_id = {0} order by flc_index", pAutoID));
                aContact.DataSource = new DataView(ContactDetail);
            }
        }

        /// <summary>
        /// Builds two expense sets for the cost grid. The first holds the flat's own expenses,
        /// marked is_history 0. The second, marked 1, holds expenses of other Flat rows with the
        /// same building, number, floor and block. Both are limited to normal expenses on the
        /// accounts listed in the "maintenance" setting. For -1, or when the Flat row is not found,
        /// the base conditions stay "1=0" and the sets come back empty with their schema.
        /// </summary>
        private void LoadCost(long pAutoID)
        {
            var sql = "1=0";
            var sql2 = "1=0";

            if (pAutoID == -1)
            {
            }
            else
            {
                sql = string.Format("exp_flat_auto_id = {0}", pAutoID);

                var ds = Common.DBController.Fill(string.Format("select * from [Flat] where _auto_id = {0}", pAutoID));
                if (ds.Rows.Count > 0)
                {
                    var r = ds.Rows[0];
                    // For example, flat 12 in building 3, number 'A', floor '5', block '1' matches
                    // expenses of any other flat row with those same four values but an id other
                    // than 12. The values pass through Common.ReplaceSqlQuote before being
                    // formatted in.
                    sql2 = string.Format(@" (exp_flat_auto_id <> {0} 
                                                    and flat.flat_blg_auto_id = {1}
                                                    and flat.flat_number = '{2}'
                                                    and flat.flat_floor = '{3}'
                                                    and flat.flat_block = '{4}') ", Common.ReplaceSqlQuote(new object[] { pAutoID, r["flat_blg_auto_id"], r["flat_number"], r["flat_floor"], r["flat_block"] }));
                }
            }
            sql += string.Format(" and exp_type = {0}", (int)ExpenseType.Normal);
            sql2 += string.Format(" and exp_type = {0}", (int)ExpenseType.Normal);

            // The setting is inserted as-is into an IN list, so it is expected to hold
            // comma-separated account ids. An empty setting becomes "in (0)".
            var group = Common.GetSetting("maintenance", "");
            if (string.IsNullOrEmpty(group))
            {
                sql += " and exp_acc_auto_id in (0) ";
                sql2 += " and exp_acc_auto_id in (0) ";
            }
            else
            {
                sql += string.Format(" and exp_acc_auto_id in ({0}) ", group);
                sql2 += string.Format(" and exp_acc_auto_id in ({0}) ", group);
            }

            var query = string.Format(@"select FlatExpense.*, Account.acc_name, Flat.flat_code, 0 as is_history
                                                                    from [FlatExpense]
                                                                    inner join [Account] on Account._auto_id = FlatExpense.exp_acc_auto_id
                                                                    inner join [Flat] on Flat._auto_id = FlatExpense.exp_flat_auto_id
                                                                    where {0} order by exp_date desc", sql);
            var ds1 = Common.DBController.Fill(query);

            query = string.Format(@"select FlatExpense.*, Account.acc_name, Flat.flat_code, 1 as is_history
                                                                    from [FlatExpense]
                                                                    inner join [Account] on Account._auto_id = FlatExpense.exp_acc_auto_id
                                                                    inner join [Flat] on Flat._auto_id = FlatExpense.exp_flat_auto_id
                                                                    where {0} order by exp_date desc", sql2);
            var ds2 = Common.DBController.Fill(query);

            // Merging only when the second set has rows keeps the first table's rows and columns
            // as the base.
            if (ds2.Rows.Count > 0) ds1.Merge(ds2);

            // These columns are added after both queries because they exist only in the grid's
            // view. is_checked starts false, balance starts at 0, and is_history_result is
            // computed.
            ds1.Columns.Add("is_checked", typeof(bool));
            ds1.Columns.Add("balance", typeof(decimal));
            ds1.Columns.Add("is_history_result", typeof(string));
            ds1.Columns["is_checked"].DefaultValue = false;
            ds1.Columns["balance"].DefaultValue = 0;
            ds1.Columns["is_history"].DefaultValue = false;
            // Evaluated per row: rows from other flats (is_history 1) show "*", and the flat's own
            // rows show an empty string.
            ds1.Columns["is_history_result"].Expression = "iif(is_history=1,'*','')";
            aCost.SetDataSource(new DataView(ds1));
        }

        /// <summary>
        /// Lists the flat's auto-pay rules in flr_index order. totalcount is the number of
        /// FlatExpense rows generated from each rule, joined on exp_flr_auto_id, with isnull
        /// turning a missing count into 0. For -1 the "1=0" filter returns an empty table that
        /// still has its schema.
        /// </summary>
        private void LoadRules(long pAutoID)
        {
            var sql = "1=0";
            if (pAutoID == -1)
            {
            }
            else
            {
                sql = string.Format("flr_flat_auto_id = {0}", pAutoID);
            }
            var ds = Common.DBController.Fill(string.Format(@"select FlatRules.*, Account.acc_name 
                                                                    , isnull((select count(_auto_id) from FlatExpense where FlatExpense.exp_flr_auto_id = FlatRules._auto_id),0) as totalcount
                                                                    from [FlatRules]
                                                                    inner join [Account] on Account._auto_id = FlatRules.flr_acc_auto_id
                                                                    where {0} order by flr_index", sql));
            ds.Columns.Add("day_display", typeof(string));
            // A flr_day of -1 shows the fixed caption, and any other day shows as its number, so
            // 15 displays as "15".
            ds.Columns["day_display"].Expression = "iif(flr_day=-1, '最後一日', Convert(flr_day, 'System.String'))";
            ds.Columns.Add("pause", typeof(bool));
            // pause is true for any flr_enabled value other than 1, so the grid can show which
            // rules are suspended.
            ds.Columns["pause"].Expression = "flr_enabled <> 1";
            ds.Columns["totalcount"].DefaultValue = 0;
            aRules.SetDataSource(new DataView(ds));
        }

        #endregion

        #region Component Designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private TextBox aContract;
        private TextBox aCode;
        /// <summary>
        /// Building selector filled by LoadBuilding; its SelectedValue is the Building _auto_id.
        /// </summary>
        private ComboBox aArea;
        private Label label3;
        private Label label2;
        private Label label1;
        private Label label5;
        private TextBox aCustomeOtherName;
        private Label label6;
        private TextBox aFloor;
        private Label label7;
        private TextBox aBlock;
        private Label label8;
        private TextBox aNumber;
        private Label label9;
        private Label label10;
        private Label label11;
        private Label label12;
        private Label label13;
        private Label label14;
        private DateTimePicker aStartDate;
        private DateTimePicker aEndDate;
        private Label label15;
        private Label label16;
        private Label label17;
        private Label label18;
        private TextBox aCustomerName;
        private Label label19;
        private TextBox aCustomeOtherName2;
        private Label label20;
        private TextBox aRemark;
        private Label label21;
        private TextBox aCompany;
        private Label label22;
        private Label label23;
        private TextBox aTelephone;
        private memdb.controls.numberinput aSize1;
        private memdb.controls.numberinput aSize2;
        private memdb.controls.numberinput aLenght;
        private memdb.controls.numberinput aWidth;
        private memdb.controls.numberinput aRentalSize1;
        private Label label24;
        private Label label26;
        private memdb.controls.numberinput aManageSize1;
        private Label label28;
        private memdb.controls.numberinput aElectric;
        private TextBox aAddress1;
        private TextBox aAddress2;
        private TextBox aAddress3;
        private TextBox aAccount;
        private Label label30;
        private CheckBox aAutopay;
        private memdb.controls.numberinput aMaxLimit;
        private Label label31;
        private GroupBox groupBox1;
        private Label label27;
        private Label label25;
        private Label label39;
        private Label label38;
        private memdb.controls.numberinput aRentalSize2;
        private memdb.controls.numberinput aManageSize2;
        private memdb.controls.numberinput aManage;
        private memdb.controls.numberinput aRental;
        private TabControl tabControl1;
        private TabPage aContactTabPage;
        private DataGridView aContact;
        private Panel panel1;
        private memdb.controls.button aContactAdd;
        private memdb.controls.button aContactDelete;
        private memdb.controls.button aContactEdit;
        private DataGridViewTextBoxColumn aContactName;
        private DataGridViewTextBoxColumn aContactDepartment;
        private DataGridViewTextBoxColumn aContactTel;
        /// <summary>
        /// Sales-type listing selector configured in the constructor with its caption, listing type
        /// and usage-check query.
        /// </summary>
        private ListingCommand aSalesType;
        private memdb.controls.numberinput aYears;
        private Label label4;
        private Label label32;
        private memdb.controls.numberinput aIncrease;
        private Label label33;
        private Panel aExtraPanel;
        private Label label34;
        private Label label35;
        private memdb.controls.numberinput aAverageManage;
        private memdb.controls.numberinput aAverageRent;
        private TabPage aAutoPaidTabPage;
        /// <summary>
        /// Auto-pay rules grid, given a DataView with the computed day_display and pause columns by
        /// LoadRules.
        /// </summary>
        private RulesGridControl aRules;
        private CheckBox aStopRent;
        private Label aStatus;
        private TabPage aCostTabPage;
        /// <summary>
        /// Maintenance cost grid, given the merged own-plus-matching-unit expense view by LoadCost.
        /// </summary>
        private CostGridControl aCost;
        /// <summary>
        /// Primary owner combo, bound with aOwner2 to the same owner table in LoadOwner.
        /// </summary>
        private ComboBox aOwner;
        private Label label36;
        private TabPage aFileTabPage;
        private rental.General.FileGridControl aFileGrid;
        private ComboBox aOwner2;
        private Label label37;
        private Label label40;
        private TextBox aCode2;
        /// <summary>
        /// Caption panel built from GetCarControlList(true) in two columns. LoadRefControlData
        /// fills it, and LoadRefData and LoadRefEdit can also write to it.
        /// </summary>
        private rental.General.CaptionEdit aMainCaptionEdit;
        private DevExpress.XtraTab.XtraTabControl aMainTab;
        private DevExpress.XtraTab.XtraTabPage aFlatTabPage;
        private DevExpress.XtraTab.XtraTabPage aCarTabPage;
        private DevExpress.XtraTab.XtraTabPage aMortgageTabPage;
        private Label label41;
        private TextBox aMortgageNo;
        /// <summary>
        /// Mortgage bank selector whose command buttons the constructor hides. Its usage check
        /// spans three tables.
        /// </summary>
        private ListingCommand aBank;
        private Label label42;
        private Label label43;
        private TextBox aMortgageAccount;
        private Label label44;
        private memdb.controls.numberinput aMortgageLoan;
        private Label label46;
        private DateTimePicker aMortgageEndDate;
        private memdb.controls.numberinput aMortgagePeriod;
        private Label label45;
        private memdb.controls.numberinput aMortgageFee;
        private Label label50;
        private memdb.controls.numberinput aMortgageLand;
        private Label label49;
        private memdb.controls.numberinput aMortgageRate;
        private Label label48;
        private memdb.controls.numberinput aMortgageInterest;
        private Label label47;
        private GroupBox aMortgageInsuranceGroup;
        private Label label51;
        private Label label54;
        private memdb.controls.numberinput aMortgageInsPrice;
        private DateTimePicker aMortgageInsEndDate;
        private Label label52;
        private Label label53;
        private TextBox aMortgageInsNo;
        private TextBox aMortgageInsPolicy;
        private GroupBox aMortgagePaymentGroup;
        private GroupBox aMortgageMonthlyPaymentGroup;
        private memdb.controls.numberinput aMortgageMonthPaid;
        private Label label57;
        private TabPage aPaymentTabPage;
        /// <summary>
        /// Payment grid whose filter the constructor turns on and whose chart of accounts it loads
        /// at construction.
        /// </summary>
        private PaymentGridControl aPaymentGrid;
        private memdb.controls.numberinput aMortgageMonthTotal;
        private Label label56;
        private memdb.controls.numberinput aMortgageMonthOutstanding;
        private Label label55;
        private Label label58;
        private TextBox aMortgageMonthPeriod;
        private Label label59;
        private Label label60;
        private memdb.controls.numberinput aMortgagePrice;
        private TabControl aInsuranceTab;
        private TabPage aInsuranceGeneral;
        private TabPage aInsuranceFire;
        private Label label61;
        private TextBox aFirePolicy;
        private Label label62;
        private TextBox aFireNo;
        private memdb.controls.numberinput aFirePrice;
        private Label label63;
        private DateTimePicker aFireEndDate;
        private Label label64;
        private TextBox aCompnayFax;
        private Label label65;
        /// <summary>
        /// Tab control that receives one generated remark tab per field passed to InitRemark,
        /// alongside its designer pages.
        /// </summary>
        private TabControl aExtraTab;
        private TabPage aRemarkTabPage;
        private TabPage aFullAddressTabPage;
        private TextBox aFullAddress;
        private TabControl aCarMainTab;
        private TabPage aCarInfoTabPage;
        /// <summary>
        /// Hosts _CarRentalEdit, which the constructor adds and docks to fill this page.
        /// </summary>
        private TabPage aCarContractTabPage;
        /// <summary>
        /// Hosts _FlatContractGrid, which the constructor docks to fill this panel.
        /// </summary>
        private Panel panel2;
        private memdb.controls.button aAddContract;
        private memdb.controls.button aDeleteContract;
        /// <summary>
        /// Its Click handler also runs when a contract row is double-clicked, through PerformClick
        /// in the constructor.
        /// </summary>
        private memdb.controls.button aEditContract;
        private TextBox aEmail;
        private Label label29;
        private DateTimePicker aDateAudit;
        private Label label67;
        private Label label66;
        /// <summary>
        /// The constructor sets this and aDateAudit to the fixed date 2000-01-01 before calling
        /// ClearData.
        /// </summary>
        private DateTimePicker aDateRegister;
        private CheckBox aMortgageDone;
        #endregion
    }
}
