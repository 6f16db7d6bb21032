// Stand-in for Microsoft SQL Server, which cannot be had here. It takes the T-SQL that the program
// sends, rewrites the few dialect points the program uses to SQLite and hands the work to Mono's
// Mono.Data.Sqlite. Each database is one file in the data folder; a database that does not exist
// yet is created from db/schema.sql, as a new server is set up with the product's database. Only
// this machine's server names connect.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace SqlServer
{
    public class SqlServerConnection : IDisposable
    {
        private static readonly string[] LocalServers = { "localhost", ".", "(local)", "127.0.0.1" };
        private const RegexOptions Options = RegexOptions.IgnoreCase | RegexOptions.Singleline;

        private readonly SqliteConnection _Connection;
        private Dictionary<string, Type> _ColumnTypes = null;

        public string FilePath { get; private set; }

        public SqlServerConnection(string pServer, string pDatabase, string pDataFolder)
        {
            string _Server = (pServer ?? "").Split('\\')[0].Trim();
            if (!LocalServers.Contains(_Server, StringComparer.OrdinalIgnoreCase))
                throw new Exception(string.Format("A network-related error occurred while establishing a connection to SQL Server '{0}'.", pServer));
            if (string.IsNullOrEmpty(pDatabase)) throw new Exception("No database is named.");

            Directory.CreateDirectory(pDataFolder);
            FilePath = Path.Combine(pDataFolder, pDatabase + ".db");
            bool _IsNew = !File.Exists(FilePath);
            _Connection = new SqliteConnection("Data Source=" + FilePath);
            _Connection.Open();
            if (_IsNew)
            {
                try
                {
                    string _Schema = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "db", "schema.sql"));
                    foreach (string _Batch in Regex.Split(_Schema, @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
                    {
                        if (_Batch.Trim().Length > 0) Execute(_Batch, null);
                    }
                }
                catch (Exception)
                {
                    Dispose();
                    File.Delete(FilePath);
                    throw;
                }
            }
        }

        public void Dispose()
        {
            _Connection.Dispose();
        }

        /// <summary>
        /// DateTime values are stored as ISO text, so that text order is date order.
        /// </summary>
        public IDataParameter CreateParameter(string pName, DbType pType, object pValue)
        {
            // A DateTime parameter is stored as text to the whole second, whatever DbType is
            // given, so milliseconds are lost, unlike SQL Server's datetime, which keeps them to
            // about three milliseconds.
            if (pValue is DateTime) return new SqliteParameter(pName, DbType.String) { Value = ((DateTime)pValue).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) };
            return new SqliteParameter(pName, pType) { Value = pValue ?? DBNull.Value };
        }

        public int Execute(string pSql, IEnumerable<IDataParameter> pParameters)
        {
            Match _Backup = Regex.Match(pSql, @"^\s*BACKUP\s+DATABASE\s+\S+\s+TO\s+DISK\s*=\s*'([^']*)'", Options);
            if (_Backup.Success)
            {
                // BACKUP DATABASE here copies the SQLite file to the named path and overwrites any
                // file there, rather than writing a SQL Server backup set, which by default is
                // appended to the backups already in that file.
                File.Copy(FilePath, _Backup.Groups[1].Value, true);
                return 0;
            }
            using (SqliteCommand _Command = CreateCommand(pSql, pParameters))
            {
                int _Result = _Command.ExecuteNonQuery();
                if (Regex.IsMatch(pSql, @"^(\s|--[^\n]*)*(CREATE|ALTER|DROP)\s", Options)) _ColumnTypes = null;
                return _Result;
            }
        }

        public long GetIdentity()
        {
            using (SqliteCommand _Command = new SqliteCommand("select last_insert_rowid()", _Connection))
            {
                return Convert.ToInt64(_Command.ExecuteScalar());
            }
        }

        /// <summary>
        /// Columns come back with the types SQL Server gives: a table column by its declared
        /// type, an expression by what it computes.
        /// </summary>
        public DataTable Fill(string pSql, IEnumerable<IDataParameter> pParameters)
        {
            Dictionary<string, Type> _ExpressionTypes = GetExpressionTypes(pSql);
            DataTable _Table = new DataTable();
            using (SqliteCommand _Command = CreateCommand(pSql, pParameters))
            using (SqliteDataReader _Reader = _Command.ExecuteReader())
            {
                Type[] _Types = new Type[_Reader.FieldCount];
                for (int i = 0; i < _Reader.FieldCount; i++)
                {
                    string _Name = _Reader.GetName(i);
                    Type _Type;
                    if (!string.IsNullOrEmpty(_Reader.GetDataTypeName(i))) _Type = _Reader.GetFieldType(i);
                    else if (!_ExpressionTypes.TryGetValue(_Name, out _Type)) _Type = typeof(object);
                    _Types[i] = _Type;
                    // A name that repeats gets a number after it (doe_hospital1), as SQL Server's data
                    // adapter names it, so that every value keeps its own column.
                    string _Unique = _Name;
                    for (int n = 1; _Table.Columns.Contains(_Unique); n++) _Unique = _Name + n;
                    _Table.Columns.Add(_Unique, _Type == typeof(object) ? typeof(string) : _Type);
                }
                List<object[]> _Rows = new List<object[]>();
                while (_Reader.Read())
                {
                    object[] _Values = new object[_Reader.FieldCount];
                    for (int i = 0; i < _Reader.FieldCount; i++) _Values[i] = _Reader.IsDBNull(i) ? DBNull.Value : _Reader.GetValue(i);
                    _Rows.Add(_Values);
                }
                // An expression of unknown type takes the type of its values.
                for (int i = 0; i < _Types.Length; i++)
                {
                    if (_Types[i] != typeof(object)) continue;
                    object _First = _Rows.Select(_Row => _Row[i]).FirstOrDefault(_Value => _Value != DBNull.Value);
                    Type _Type = _First == null || _First is string ? typeof(string) : _First is double ? typeof(decimal) : _First.GetType();
                    if (_Rows.Any(_Row => _Row[i] is double)) _Type = typeof(decimal);
                    _Table.Columns[i].DataType = _Type;
                }
                _Table.BeginLoadData();
                foreach (object[] _Values in _Rows)
                {
                    DataRow _Row = _Table.NewRow();
                    foreach (DataColumn _Column in _Table.Columns)
                    {
                        object _Value = _Values[_Column.Ordinal];
                        _Row[_Column] = _Value == DBNull.Value || _Value.GetType() == _Column.DataType ? _Value : ConvertValue(_Value, _Column.DataType);
                    }
                    _Table.Rows.Add(_Row);
                }
                _Table.EndLoadData();
                _Table.AcceptChanges();
            }
            return _Table;
        }

        private static object ConvertValue(object pValue, Type pType)
        {
            if (pType == typeof(DateTime)) return Convert.ToDateTime(pValue, CultureInfo.InvariantCulture);
            return Convert.ChangeType(pValue, pType, CultureInfo.InvariantCulture);
        }

        private SqliteCommand CreateCommand(string pSql, IEnumerable<IDataParameter> pParameters)
        {
            SqliteCommand _Command = new SqliteCommand(Translate(pSql), _Connection);
            if (pParameters != null)
            {
                foreach (IDataParameter _Parameter in pParameters) _Command.Parameters.Add(_Parameter);
            }
            return _Command;
        }

        #region T-SQL to SQLite
        /// <summary>
        /// Rewrites only the T-SQL that the program uses. String literals are set aside first, so
        /// the rewrites never touch their text; a yyyy/MM/dd date literal comes back as ISO text.
        /// </summary>
        public static string Translate(string pSql)
        {
            List<string> _Literals = new List<string>();
            string _Sql = HideLiterals(pSql, _Literals);

            // String concatenation: a + next to a string literal.
            _Sql = Regex.Replace(_Sql, @"\+(?=\s*\u0001)|(?<=\u0001\d+\u0001\s*)\+", "||");
            _Sql = Regex.Replace(_Sql, @"\bisnull\s*\(", "IFNULL(", Options);
            _Sql = RewriteCall(_Sql, "datepart", _Args => _Args[0] + "(" + _Args[1] + ")");
            _Sql = RewriteCall(_Sql, "year", _Args => "CAST(strftime('%Y', " + _Args[0] + ") AS INTEGER)");
            _Sql = RewriteCall(_Sql, "month", _Args => "CAST(strftime('%m', " + _Args[0] + ") AS INTEGER)");
            _Sql = RewriteCall(_Sql, "day", _Args => "CAST(strftime('%d', " + _Args[0] + ") AS INTEGER)");
            // Only the type and value of CONVERT are kept: a third style argument, which SQL
            // Server uses to format dates and numbers, is dropped. A length such as varchar(10)
            // goes into the CAST, but SQLite does not cut text to it, unlike SQL Server, which
            // truncates.
            _Sql = RewriteCall(_Sql, "convert", _Args => "CAST(" + _Args[1] + " AS " + _Args[0] + ")");
            // The time is local and given to the second, unlike SQL Server's GETDATE, which also
            // returns milliseconds.
            _Sql = Regex.Replace(_Sql, @"\bgetdate\s*\(\s*\)", "strftime('%Y-%m-%d %H:%M:%S', 'now', 'localtime')", Options);

            Match _Top = Regex.Match(_Sql, @"\bselect\s+(distinct\s+)?top\s+(\d+)\s", Options);
            if (_Top.Success)
            {
                _Sql = _Sql.Substring(0, _Top.Index) + "select " + _Top.Groups[1].Value + _Sql.Substring(_Top.Index + _Top.Length);
                _Sql = _Sql.TrimEnd(' ', '\t', '\r', '\n', ';') + " LIMIT " + _Top.Groups[2].Value;
            }

            if (Regex.IsMatch(_Sql, @"^(\s|--[^\n]*)*(CREATE|ALTER)\s+TABLE\s", Options))
            {
                // The seed and step of IDENTITY(seed, step) are dropped, so keys start at 1 and
                // grow by 1. For example, IDENTITY(100, 5) gives 100, 105, ... under SQL Server,
                // but 1, 2, ... here.
                _Sql = Regex.Replace(_Sql, @"\b(big)?int\s+(NOT\s+NULL\s+)?IDENTITY\s*\(\s*\d+\s*,\s*\d+\s*\)(\s+PRIMARY\s+KEY)?", "INTEGER PRIMARY KEY AUTOINCREMENT", Options);
                _Sql = Regex.Replace(_Sql, @"\(\s*MAX\s*\)", "", Options);
                // Text compares without case, as under SQL Server's default collation.
                _Sql = Regex.Replace(_Sql, @"\b(n?varchar|n?char|n?text)\b(\s*\(\s*\d+\s*\))?", "$0 COLLATE NOCASE", Options);
            }

            return Regex.Replace(_Sql, @"\u0001(\d+)\u0001", _Match => _Literals[int.Parse(_Match.Groups[1].Value)]);
        }

        private static string HideLiterals(string pSql, List<string> pLiterals)
        {
            return Regex.Replace(pSql, @"'(?:[^']|'')*'", _Match =>
            {
                string _Literal = _Match.Value;
                DateTime _Date;
                if (Regex.IsMatch(_Literal, @"^'\d{4}/\d{1,2}/\d{1,2}( \d{1,2}:\d{2}(:\d{2})?)?'$")
                    && DateTime.TryParse(_Literal.Trim('\''), CultureInfo.InvariantCulture, DateTimeStyles.None, out _Date))
                {
                    _Literal = "'" + _Date.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "'";
                }
                pLiterals.Add(_Literal);
                return "\u0001" + (pLiterals.Count - 1) + "\u0001";
            });
        }

        /// <summary>
        /// Replaces every call name(arg, ...) with what pBuild makes of its arguments.
        /// </summary>
        private static string RewriteCall(string pSql, string pName, Func<List<string>, string> pBuild)
        {
            Regex _Call = new Regex(@"(?<![\w.])" + pName + @"\s*\(", Options);
            Match _Match;
            int _Start = 0;
            while ((_Match = _Call.Match(pSql, _Start)).Success)
            {
                List<string> _Args = new List<string>();
                int _Depth = 1, _ArgStart = _Match.Index + _Match.Length, i = _ArgStart;
                for (; i < pSql.Length && _Depth > 0; i++)
                {
                    char _Char = pSql[i];
                    if (_Char == '(') _Depth++;
                    else if (_Char == ')' && --_Depth == 0) _Args.Add(pSql.Substring(_ArgStart, i - _ArgStart).Trim());
                    else if (_Char == ',' && _Depth == 1)
                    {
                        _Args.Add(pSql.Substring(_ArgStart, i - _ArgStart).Trim());
                        _ArgStart = i + 1;
                    }
                }
                pSql = pSql.Substring(0, _Match.Index) + pBuild(_Args) + pSql.Substring(i);
                _Start = _Match.Index + 1;
            }
            return pSql;
        }
        #endregion

        #region result types
        /// <summary>
        /// Reads the select list for the type of each computed column: counts and date parts are
        /// int, CONVERT gives its type, an aggregate or ISNULL the type of the column it reads.
        /// </summary>
        private Dictionary<string, Type> GetExpressionTypes(string pSql)
        {
            Dictionary<string, Type> _Result = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
            string _Sql = HideLiterals(pSql, new List<string>());
            Match _Select = Regex.Match(_Sql, @"\bselect\s+(distinct\s+)?(top\s+\d+\s+)?", Options);
            if (!_Select.Success) return _Result;

            Regex _From = new Regex(@"\G\sfrom\b", Options);
            List<string> _Items = new List<string>();
            int _Depth = 0, _ItemStart = _Select.Index + _Select.Length;
            for (int i = _ItemStart; i <= _Sql.Length; i++)
            {
                bool _End = i == _Sql.Length || (_Depth == 0 && _From.IsMatch(_Sql, i));
                if (_End || (_Depth == 0 && _Sql[i] == ','))
                {
                    _Items.Add(_Sql.Substring(_ItemStart, i - _ItemStart).Trim());
                    _ItemStart = i + 1;
                    if (_End) break;
                }
                else if (_Sql[i] == '(') _Depth++;
                else if (_Sql[i] == ')') _Depth--;
            }

            foreach (string _Item in _Items)
            {
                Match _Alias = Regex.Match(_Item, @"^(.*?)\s+(as\s+)?\[?(\w+)\]?$", Options);
                if (!_Alias.Success) continue;
                Type _Type = GetExpressionType(_Alias.Groups[1].Value.Trim());
                if (_Type != null) _Result[_Alias.Groups[3].Value] = _Type;
            }
            return _Result;
        }

        private Type GetExpressionType(string pExpression)
        {
            Match _Match;
            if (Regex.IsMatch(pExpression, @"^count\s*\(", Options)) return typeof(int);
            if (Regex.IsMatch(pExpression, @"^(year|month|day|datepart)\s*\(", Options)) return typeof(int);
            if (Regex.IsMatch(pExpression, @"^getdate\s*\(", Options)) return typeof(DateTime);
            if ((_Match = Regex.Match(pExpression, @"^convert\s*\(\s*(\w+)", Options)).Success) return GetSqlType(_Match.Groups[1].Value);
            if ((_Match = Regex.Match(pExpression, @"^(isnull\s*\(\s*)?(sum|max|min|avg)\s*\(\s*([\w\[\]]+\.)?\[?(\w+)\]?\s*\)", Options)).Success)
            {
                Type _Type;
                return GetColumnTypes().TryGetValue(_Match.Groups[4].Value, out _Type) ? _Type : null;
            }
            // Arithmetic on columns takes the type of its first column.
            if ((_Match = Regex.Match(pExpression, @"^\(?\s*([\w\[\]]+\.)?\[?(\w+)\]?\s*[-+*/]", Options)).Success)
            {
                Type _Type;
                if (GetColumnTypes().TryGetValue(_Match.Groups[2].Value, out _Type)) return _Type;
            }
            if (Regex.IsMatch(pExpression, @"^-?\d+$")) return typeof(int);
            if (pExpression.Contains("\u0001")) return typeof(string);
            return null;
        }

        private static Type GetSqlType(string pTypeName)
        {
            string _Name = pTypeName.ToLowerInvariant();
            if (_Name == "bigint" || _Name == "integer") return typeof(long);
            if (_Name == "int" || _Name == "smallint" || _Name == "tinyint") return typeof(int);
            if (_Name.StartsWith("decimal") || _Name.StartsWith("numeric") || _Name == "money" || _Name == "float" || _Name == "real") return typeof(decimal);
            if (_Name.StartsWith("date")) return typeof(DateTime);
            return typeof(string);
        }

        /// <summary>
        /// The declared type of every column of every table, by column name.
        /// </summary>
        private Dictionary<string, Type> GetColumnTypes()
        {
            if (_ColumnTypes != null) return _ColumnTypes;
            Dictionary<string, Type> _Types = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
            List<string> _Tables = new List<string>();
            using (SqliteCommand _Command = new SqliteCommand("select name from sqlite_master where type = 'table'", _Connection))
            using (SqliteDataReader _Reader = _Command.ExecuteReader())
            {
                while (_Reader.Read()) _Tables.Add(_Reader.GetString(0));
            }
            foreach (string _Table in _Tables)
            {
                using (SqliteCommand _Command = new SqliteCommand("PRAGMA table_info([" + _Table + "])", _Connection))
                using (SqliteDataReader _Reader = _Command.ExecuteReader())
                {
                    while (_Reader.Read())
                    {
                        string _TypeName = Regex.Match(Convert.ToString(_Reader["type"]), @"^\w+").Value;
                        _Types[Convert.ToString(_Reader["name"])] = GetSqlType(_TypeName);
                    }
                }
            }
            return _ColumnTypes = _Types;
        }
        #endregion
    }
}
