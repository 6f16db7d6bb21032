/*
 * Lists, adds, opens and deletes the files in the folder of the current record key, with one grid
 * row per file. LoadFile sets the key that every button then works on. Each add or delete reloads
 * the grid from disk, so afterwards the grid matches the folder. Clear empties the key and the
 * rows between records.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using SeasonWorkshopCore.General.Message;

namespace rental.General
{
    /// <summary>
    /// The files kept for one record key (such as "flat-42"): a folder of that name under the
    /// image path of this machine (register Path/flat-image; a "files" folder beside the program
    /// while it is unset).
    /// </summary>
    public class FileGridControl : UserControl
    {
        /// <summary>
        /// Empty until LoadFile runs, and empty again after Clear; SaveKeyInfoFile does nothing
        /// while it is empty.
        /// </summary>
        private string _Key = "";

        public FileGridControl()
        {
            InitializeComponent();
        }

        private static string GetBasePath()
        {
            // The path is read on every call, so a changed path applies to the next listing
            // without a restart.
            string _Path = Common.GetRegisterValue("Path", "flat-image", "");
            return string.IsNullOrEmpty(_Path) ? Common.GetAppPath("files") : _Path;
        }

        private string GetFolder()
        {
            // With an empty key, Path.Combine returns the base path itself.
            return Path.Combine(GetBasePath(), _Key);
        }

        public void Clear()
        {
            _Key = "";
            aFiles.Rows.Clear();
        }

        public void LoadFile(string pKey)
        {
            _Key = pKey;
            aFiles.Rows.Clear();
            if (!Directory.Exists(GetFolder())) return;
            foreach (string _File in Directory.GetFiles(GetFolder()))
            {
                FileInfo _Info = new FileInfo(_File);
                // The columns are the file name, the last write time to the minute, and the size
                // in bytes; GetSelectedFile combines the name cell with the folder.
                aFiles.Rows.Add(_Info.Name, _Info.LastWriteTime.ToString("yyyy/MM/dd HH:mm"), _Info.Length);
            }
        }

        /// <summary>
        /// Writes the key into a file of this name beside the key's folder, so the folder can be
        /// found by the record's code.
        /// </summary>
        public void SaveKeyInfoFile(string pFileName)
        {
            if (string.IsNullOrEmpty(_Key)) return;
            Directory.CreateDirectory(GetBasePath());
            File.WriteAllText(Path.Combine(GetBasePath(), pFileName), _Key);
        }

        private string GetSelectedFile()
        {
            return aFiles.CurrentRow == null ? null : Path.Combine(GetFolder(), aFiles.CurrentRow.Cells[0].Value.ToString());
        }

        private void aAdd_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog _Dialog = new OpenFileDialog { Multiselect = true })
            {
                if (_Dialog.ShowDialog() != DialogResult.OK) return;
                Directory.CreateDirectory(GetFolder());
                // A file of the same name already in the folder is overwritten.
                foreach (string _File in _Dialog.FileNames) File.Copy(_File, Path.Combine(GetFolder(), Path.GetFileName(_File)), true);
            }
            LoadFile(_Key);
        }

        private void aOpen_Click(object sender, EventArgs e)
        {
            string _File = GetSelectedFile();
            // Process.Start opens the file with the program the system associates with its type.
            if (_File != null && File.Exists(_File)) Process.Start(_File);
        }

        private void aDelete_Click(object sender, EventArgs e)
        {
            string _File = GetSelectedFile();
            if (_File == null) return;
            // The file is deleted only when the question is answered OK.
            if (Common.ShowMessage("是否刪除檔案「" + Path.GetFileName(_File) + "」？", MessageType.Question) != DialogResult.OK) return;
            File.Delete(_File);
            LoadFile(_Key);
        }

        #region 自動產生的程式碼

        private DataGridView aFiles;
        private FlowLayoutPanel aButtonPanel;

        /// <summary>
        /// Double-clicking a cell opens the selected row's file, the same as the 開啟 button.
        /// </summary>
        private void InitializeComponent()
        {
            this.aFiles = new DataGridView();
            this.aButtonPanel = new FlowLayoutPanel();
            this.aFiles.Dock = DockStyle.Fill;
            this.aFiles.Name = "aFiles";
            this.aFiles.ReadOnly = true;
            this.aFiles.AllowUserToAddRows = false;
            this.aFiles.RowHeadersVisible = false;
            this.aFiles.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.aFiles.Columns.Add("name", "檔案");
            this.aFiles.Columns.Add("date", "日期");
            this.aFiles.Columns.Add("size", "大小");
            this.aFiles.Columns[0].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.aFiles.Columns[1].Width = 140;
            this.aFiles.CellDoubleClick += new DataGridViewCellEventHandler(this.aOpen_Click);
            this.aButtonPanel.Dock = DockStyle.Right;
            this.aButtonPanel.FlowDirection = FlowDirection.TopDown;
            this.aButtonPanel.Width = 90;
            foreach (var _Item in new[] { Tuple.Create("加入", (EventHandler)this.aAdd_Click), Tuple.Create("開啟", (EventHandler)this.aOpen_Click), Tuple.Create("刪除", (EventHandler)this.aDelete_Click) })
            {
                Button _Button = new Button { Text = _Item.Item1, Size = new System.Drawing.Size(80, 32) };
                _Button.Click += _Item.Item2;
                this.aButtonPanel.Controls.Add(_Button);
            }
            this.Controls.Add(this.aFiles);
            this.Controls.Add(this.aButtonPanel);
            this.Name = "FileGridControl";
            this.Size = new System.Drawing.Size(500, 200);
        }

        #endregion
    }
}
