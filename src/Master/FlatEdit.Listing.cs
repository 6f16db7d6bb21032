using System;
using System.Data;
using System.Windows.Forms;
using memdb.controls;
using SeasonWorkshopCore.Database;
using CommandType = SeasonWorkshopCore.Database.CommandType;

namespace rental.Master
{
    public partial class FlatEdit : UserControl
    {
        /// <summary>
        /// The listing of the flats or the cars, with their status: 停租 (stopped), 已租 (with
        /// lease dates) or 未租 (a copy made by 停租, with none).
        /// </summary>
        public static void OnShowListing(string pCaption, EventType pType)
        {
            var _Grid = new grid();

            _Grid.ReloadDataRequest += (sender2, e2) =>
            {
                _Grid.SetDataTable(new DataView(GetListingTable(pType)));
            };
            _Grid.ReloadData();
            _Grid.StartAddColumn();
            _Grid.AddColumn(pType == EventType.Car ? "車牌" : "物業號", "flat_code", 120, null, DataGridViewContentAlignment.MiddleLeft, "");
            if (pType == EventType.Flat)
            {
                _Grid.AddColumn("大廈", "blg_name", 150, null, DataGridViewContentAlignment.MiddleLeft, "");
                _Grid.AddColumn("座數", "flat_block", 60, null, DataGridViewContentAlignment.MiddleLeft, "");
                _Grid.AddColumn("樓層", "flat_floor", 60, null, DataGridViewContentAlignment.MiddleLeft, "");
                _Grid.AddColumn("單位", "flat_number", 60, null, DataGridViewContentAlignment.MiddleLeft, "");
                _Grid.AddColumn("租約號碼", "flat_contract", 100, null, DataGridViewContentAlignment.MiddleLeft, "");
            }
            _Grid.AddColumn(pType == EventType.Car ? "車主" : "業主", "own_name", 150, null, DataGridViewContentAlignment.MiddleLeft, "");
            _Grid.AddColumn("租客", "cus_name", -1, null, DataGridViewContentAlignment.MiddleLeft, "");
            _Grid.AddColumn("狀態", "status", 60, null, DataGridViewContentAlignment.MiddleCenter, "");
            _Grid.AddColumn("開始日期", "status_start", 100, null, DataGridViewContentAlignment.MiddleLeft, "yyyy/MM/dd");
            _Grid.AddColumn("到期日", "status_end", 100, null, DataGridViewContentAlignment.MiddleLeft, "yyyy/MM/dd");
            _Grid.AddColumn("剩餘日數", "days_diff", 80, null, DataGridViewContentAlignment.MiddleRight, "");
            _Grid.EndAddColumn();

            _Grid.DataRowClicked += (sender2, e2) =>
            {
                if (_Grid.GetDataRow() != null)
                {
                    if (ShowEditForm(_Grid.GetDataRow(), pType))
                    {
                        _Grid.ReloadData();
                    }
                }
            };

            using (editform _ListForm = new editform())
            {
                _ListForm.ButtonPanelDockStyle = DockStyle.Top;
                _ListForm.Width = 1100;
                _ListForm.Height = 650;
                _ListForm.Text = pCaption;

                _ListForm.AddButton("加入", "add", Keys.F2, true, (sender2, e2) => OnAdd(sender2, e2, pType), null, true, "");
                _ListForm.AddButton("更改", "edit", Keys.F3, true, (sender2, e2) => OnEdit(sender2, e2, pType), null, true, "");
                _ListForm.AddButton("刪除", "delete", Keys.F4, true, OnDelete, null, true, "");
                _ListForm.AddButton("停租", "setup", Keys.F5, true, OnStopRent, null, true, "");
                _ListForm.AddButton("說明", "help", Keys.F1, true, null, null, true, "");
                _ListForm.AddButton("關閉", "cancel", Keys.F12, true, (sender2, e2) =>
                {
                    _ListForm.Close();
                });

                _ListForm.RefreshButton();
                _ListForm.AddContent(_Grid, false);
                _ListForm.ShowDialog();
            }
        }

        /// <summary>
        /// The rows of one type with their tenant, building and owner. days_diff counts from the
        /// server's today to status_end.
        /// </summary>
        private static DataTable GetListingTable(EventType pType)
        {
            CommandInfo _CI = new CommandInfo(@"select Flat.*, Customer.cus_name, Customer.cus_othername, Customer.cus_othername2, Customer.cus_tel,
                                                    Customer.cus_fax, Customer.cus_email, Customer.cus_address, Building.blg_name, Owner.own_name, FlatRef.ref_37
                                                from Flat
                                                left join Customer on Customer._auto_id = Flat.flat_cus_auto_id
                                                left join Building on Building._auto_id = Flat.flat_blg_auto_id
                                                left join Owner on Owner._auto_id = Flat.flat_own_auto_id
                                                left join FlatRef on FlatRef.ref_flat_auto_id = Flat._auto_id
                                                where Flat.flat_type = @0 order by Flat.flat_code", CommandType.Query, false);
            _CI.AddParameter("@0", DbType.Int32, (int)pType);
            Common.DBController.Execute(_CI);
            DataTable _Table = _CI.ResultDataTable;
            _Table.Columns.Add("status", typeof(string));
            _Table.Columns.Add("status_start", typeof(DateTime));
            _Table.Columns.Add("status_end", typeof(DateTime));
            _Table.Columns.Add("days_diff", typeof(int));

            DateTime _Today = Common.DBController.GetSystemDateTime().Date;
            foreach (DataRow _Row in _Table.Rows)
            {
                if (Convert.ToInt32(_Row.GetValue("flat_enabled", 1)) == 0) _Row["status"] = "停租";
                else if (!_Row.IsNull("flat_startdate") && !_Row.IsNull("flat_enddate")) _Row["status"] = "已租";
                else _Row["status"] = "未租";

                _Row["status_start"] = _Row["flat_startdate"];
                _Row["status_end"] = _Row["flat_enddate"];
                DateTime _CarEnd;
                if (pType == EventType.Car && DateTime.TryParse(_Row["ref_37"].ToString(), out _CarEnd)) _Row["status_end"] = _CarEnd;
                if (!_Row.IsNull("status_end")) _Row["days_diff"] = (Convert.ToDateTime(_Row["status_end"]).Date - _Today).Days;
            }
            return _Table;
        }
    }
}
