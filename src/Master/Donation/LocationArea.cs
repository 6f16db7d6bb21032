/*
 * A control that edits one LocationArea row: code, two names, a remark and an area chosen from the
 * CustomerLocationArea listing. Static handlers manage the table around it. OnShowListing fills a
 * grid from LocationArea joined to Listings for the area name. It hosts that grid in an editform
 * whose buttons call OnAdd, OnEdit and OnDelete, and a row click also opens the editor.
 * ShowEditForm wraps a new control, loaded from a row when editing, and its save button runs
 * OnSaveData. OnSaveData validates and saves, then sets OK so the caller reloads the grid.
 * CurrentDataRow decides whether SaveData inserts or updates.
 */
using System;
using System.Data;
using System.Windows.Forms;
using memdb.controls;
using SeasonWorkshopCore.Database;

namespace rental.Master.Donation
{
    /// <summary>
    /// 地區資料: the listing and editor of the LocationArea table. Each area belongs to one of the
    /// CustomerLocationArea entries, as Helper.AddLocationArea stores them.
    /// </summary>
    public partial class LocationArea : UserControl
    {
        /// <summary>
        /// The row being edited, or null for a new entry. SaveData reads its _auto_id to choose
        /// between UPDATE and INSERT, so LoadData and ClearData keep it in step with the fields.
        /// </summary>
        public DataRow CurrentDataRow = null;

        public LocationArea()
        {
            InitializeComponent();

            // The picker's caption, listing type and check query are set before
            // aArea.LoadData(false). ClearData then starts the control empty, with area -1.
            aArea.Caption = "地區";
            aArea.Type = ListingType.CustomerLocationArea;
            aArea.CheckSql = "select * from LocationArea where loc_area_auto_id = {0}";
            aArea.LoadData(false);
            ClearData();
        }

        /// <summary>
        /// A null row behaves exactly like ClearData. Otherwise the fields take the row's values,
        /// with the area id converted to long before aArea.SetValue.
        /// </summary>
        public void LoadData(DataRow pDataRow)
        {
            CurrentDataRow = pDataRow;
            if (pDataRow != null)
            {
                aCode.Text = pDataRow.GetValue("loc_code", "").ToString();
                aName1.Text = pDataRow.GetValue("loc_name1", "").ToString();
                aName2.Text = pDataRow.GetValue("loc_name2", "").ToString();
                aRemark.Text = pDataRow.GetValue("loc_remark", "").ToString();
                aArea.SetValue(Convert.ToInt64(pDataRow.GetValue("loc_area_auto_id", -1L)));
            }
            else
            {
                ClearData();
            }
        }

        public void ClearData()
        {
            // Dropping the row makes the next SaveData an insert.
            CurrentDataRow = null;
            aCode.Text = "";
            aName1.Text = "";
            aName2.Text = "";
            aRemark.Text = "";
            // -1 stands for no area chosen, matching the -1 fallback of aArea.GetValue in
            // SaveData.
            aArea.SetValue(-1);
        }

        /// <summary>
        /// Only the first failing field is reported.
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
        /// auto_id stays -1 for a new entry, and the INSERT's generated key is returned. An edited
        /// row with _auto_id 42 instead runs the UPDATE with WHERE _auto_id = 42, and pNewAutoID
        /// becomes 42.
        /// </summary>
        public bool SaveData(ref long pNewAutoID)
        {
            long auto_id = -1;
            if (CurrentDataRow != null)
                auto_id = Convert.ToInt64(CurrentDataRow["_auto_id"]);

            string cmd_text = "";
            if (auto_id == -1)
            {
                cmd_text = @"INSERT INTO [LocationArea]
                               ([loc_code]
                               ,[loc_name1]
                               ,[loc_name2]
                               ,[loc_remark]
                               ,[loc_area_auto_id])
                         VALUES
                               (@1
                               ,@2
                               ,@3
                               ,@4
                               ,@5)";
            }
            else
            {
                cmd_text = @"UPDATE [LocationArea]
                               SET [loc_code] = @1
                                  ,[loc_name1] = @2
                                  ,[loc_name2] = @3
                                  ,[loc_remark] = @4
                                  ,[loc_area_auto_id] = @5
                            WHERE _auto_id = @0";
            }

            // The third argument is true only for the insert, the only case that reads
            // ResultAutoID afterwards. @0 is added in both cases, though only the UPDATE text
            // refers to it.
            var pi = new CommandInfo(cmd_text, SeasonWorkshopCore.Database.CommandType.Text, auto_id == -1);
            pi.AddParameter("@0", DbType.Int64, auto_id);
            pi.AddParameter("@1", DbType.String, aCode.Text);
            pi.AddParameter("@2", DbType.String, aName1.Text);
            pi.AddParameter("@3", DbType.String, aName2.Text);
            pi.AddParameter("@4", DbType.String, aRemark.Text);
            pi.AddParameter("@5", DbType.Int64, aArea.GetValue(-1));
            bool result = Common.DBController.Execute(pi);
            if (result)
            {
                pNewAutoID = auto_id == -1 ? pi.ResultAutoID : auto_id;
            }
            return result;
        }

        /// <summary>
        /// sender is cast to button for the window title, so this handler expects to be raised by a
        /// button.
        /// </summary>
        public static void OnShowListing(object sender, ButtonClickArgs e)
        {
            var _Grid = new grid();
            _Grid.ReloadDataRequest += (sender2, e2) =>
            {
                // The left join keeps areas whose loc_area_auto_id matches no Listings row; their
                // 地區 column is then empty.
                DataTable dt = Common.DBController.Fill(@"select LocationArea.*, Listings.lst_name from LocationArea
                                                            left join Listings on Listings._auto_id = LocationArea.loc_area_auto_id
                                                            order by LocationArea.loc_code");
                _Grid.SetDataTable(new DataView(dt));
            };
            _Grid.ReloadData();
            _Grid.StartAddColumn();
            _Grid.AddColumn("編號", "loc_code", 120, null, DataGridViewContentAlignment.MiddleLeft, "");
            _Grid.AddColumn("名稱", "loc_name1", 200, null, DataGridViewContentAlignment.MiddleLeft, "");
            _Grid.AddColumn("其他名稱", "loc_name2", 200, null, DataGridViewContentAlignment.MiddleLeft, "");
            _Grid.AddColumn("地區", "lst_name", 150, null, DataGridViewContentAlignment.MiddleLeft, "");
            _Grid.AddColumn("備註", "loc_remark", -1, null, DataGridViewContentAlignment.MiddleLeft, "");
            _Grid.EndAddColumn();

            // Unlike the donee listing, a row click opens the editor rather than choosing the row.
            // The grid reloads only after a successful save.
            _Grid.DataRowClicked += (sender2, e2) =>
            {
                if (_Grid.GetDataRow() != null)
                {
                    if (ShowEditForm(_Grid.GetDataRow()))
                    {
                        _Grid.ReloadData();
                    }
                }
            };

            using (editform _ListForm = new editform())
            {
                _ListForm.ButtonPanelDockStyle = DockStyle.Top;
                _ListForm.Width = 960;
                _ListForm.Height = 600;
                _ListForm.Text = ((button)sender).Caption;
                // OnAdd, OnEdit and OnDelete cast e.ContentControl to grid and do nothing when it
                // is not one.
                _ListForm.AddButton("加入", "add", Keys.F2, true, OnAdd, null, true, "");
                _ListForm.AddButton("更改", "edit", Keys.F3, true, OnEdit, null, true, "");
                _ListForm.AddButton("刪除", "delete", Keys.F4, true, OnDelete, null, true, "");
                _ListForm.AddButton("說明", "help", Keys.F1, true, null, null, true, "");
                _ListForm.AddButton("關閉", "cancel", Keys.F12, true, (sender2, e2) =>
                {
                    _ListForm.Close();
                });
                _ListForm.RefreshButton();
                _ListForm.AddContent(_Grid, false);
                // The dialog result is ignored; the listing returns nothing to its caller.
                _ListForm.ShowDialog();
            }
        }

        public static void OnEdit(object sender, ButtonClickArgs e)
        {
            grid _Grid = e.ContentControl as grid;
            if (_Grid != null)
            {
                DataRow dr = _Grid.GetDataRow();
                if (dr != null)
                {
                    if (ShowEditForm(dr)) _Grid.ReloadData();
                }
            }
        }

        public static void OnAdd(object sender, ButtonClickArgs e)
        {
            grid _Grid = e.ContentControl as grid;
            if (_Grid != null)
            {
                if (ShowEditForm(null)) _Grid.ReloadData();
            }
        }

        public static void OnDelete(object sender, ButtonClickArgs e)
        {
            grid _Grid = e.ContentControl as grid;
            if (_Grid != null)
            {
                DataRow dr = _Grid.GetDataRow();
                if (dr != null)
                {
                    // The same id goes to Common.DeleteRecord as the row to delete and into its
                    // Customer count query. The grid reloads only when DeleteRecord returns true.
                    long auto_id = Convert.ToInt64(dr["_auto_id"]);
                    // An area that a member's address uses is kept.
                    if (Common.DeleteRecord("LocationArea", auto_id,
                                        string.Format("select count(*) from Customer where cus_area_auto_id = {0}", auto_id)))
                    {
                        _Grid.ReloadData();
                    }
                }
            }
        }

        /// <summary>
        /// Builds a new control each time. With a null row it keeps the constructor's cleared
        /// state, so saving inserts. Returns true only when OnSaveData ended the dialog with OK.
        /// </summary>
        public static bool ShowEditForm(DataRow pDataRow)
        {
            bool result = false;
            LocationArea _EditControl = new LocationArea();
            if (pDataRow != null) _EditControl.LoadData(pDataRow);

            using (editform _ListForm = new editform())
            {
                _ListForm.ButtonPanelDockStyle = DockStyle.Bottom;
                _ListForm.Text = "地區資料";
                _ListForm.AddButton("說明", "help", Keys.F1, true, null, null, true, "");
                _ListForm.AddButton("儲存", "save", Keys.F4, false, OnSaveData);
                _ListForm.AddButton("關閉", "cancel", Keys.F12, false, (sender2, e2) =>
                {
                    _ListForm.Close();
                });
                _ListForm.RefreshButton();
                _ListForm.AddContent(_EditControl, true);
                if (_ListForm.ShowDialog() == DialogResult.OK)
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Invalid input shows its hint, and a failed save also leaves the dialog open. Only a
        /// successful insert or update sets OK.
        /// </summary>
        public static void OnSaveData(object sender, ButtonClickArgs e)
        {
            LocationArea _EditControl = e.ContentControl as LocationArea;
            if (_EditControl != null)
            {
                if (_EditControl.IsValid())
                {
                    long new_auto_id = -1;
                    if (_EditControl.SaveData(ref new_auto_id))
                    {
                        e.MainForm.DialogResult = DialogResult.OK;
                    }
                }
            }
        }
    }
}
