/*
 * Wraps one SqlServerConnection for the program's database. Fill, ExecuteQuery, ExecuteScalar and
 * Execute all hand their work to Run, which holds a single lock so that no two calls use the
 * connection at once. Run also turns any exception into a trace line carrying the SQL. Callers
 * learn of a failure only from the returned value: null from Fill, false from ExecuteQuery and
 * Execute, and default(T) from ExecuteScalar. Parameters for a CommandInfo come from GetParameter,
 * so they are made by the same connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using SqlServer;

namespace SeasonWorkshopCore.Database
{
    /// <summary>
    /// The program's one connection to its SQL Server database. A statement that fails is
    /// reported through its result (null, false or default) and written to the trace.
    /// </summary>
    public class DBController : IDisposable
    {
        private readonly SqlServerConnection _Connection;
        private readonly object _Lock = new object();

        public string Database { get; private set; }

        public DBController(string pServer, string pDatabase, string pDataFolder)
        {
            Database = pDatabase;
            _Connection = new SqlServerConnection(pServer, pDatabase, pDataFolder);
        }

        public void Dispose()
        {
            _Connection.Dispose();
        }

        public IDataParameter GetParameter(string pName, DbType pType, object pValue)
        {
            return _Connection.CreateParameter(pName, pType, pValue);
        }

        public DataTable Fill(string pSql)
        {
            return Run(() => _Connection.Fill(pSql, null), null, pSql);
        }

        public bool ExecuteQuery(string pSql)
        {
            return Run(() => { _Connection.Execute(pSql, null); return true; }, false, pSql);
        }

        public T ExecuteScalar<T>(string pSql)
        {
            return Run(() =>
            {
                DataTable _Table = _Connection.Fill(pSql, null);
                // With no row or a null first cell the result is default(T), so for int an empty
                // result and a stored 0 both come back as 0.
                if (_Table.Rows.Count == 0 || _Table.Rows[0].IsNull(0)) return default(T);
                // The conversion runs inside Run, so a value that cannot become T is also traced
                // and answered with default(T).
                return (T)Convert.ChangeType(_Table.Rows[0][0], typeof(T), CultureInfo.InvariantCulture);
            }, default(T), pSql);
        }

        public bool Execute(CommandInfo pCommand)
        {
            return Run(() =>
            {
                if (pCommand.Type == CommandType.Query) pCommand.ResultDataTable = _Connection.Fill(pCommand.Sql, pCommand.ParameterList);
                else _Connection.Execute(pCommand.Sql, pCommand.ParameterList);
                // The identity is read after either kind of statement. If reading it throws,
                // Execute returns false even though the statement has already run.
                if (pCommand.UseAutoID) pCommand.ResultAutoID = _Connection.GetIdentity();
                return true;
            }, false, pCommand.Sql);
        }

        /// <summary>
        /// The server's clock, not this machine's.
        /// </summary>
        public DateTime GetSystemDateTime()
        {
            return Convert.ToDateTime(Fill("select GETDATE() as now").Rows[0][0], CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The same lock covers both the work and the failure path. The SQL text is only used for
        /// the trace line.
        /// </summary>
        private T Run<T>(Func<T> pWork, T pFailed, string pSql)
        {
            lock (_Lock)
            {
                try
                {
                    return pWork();
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex.Message + "\r\n" + pSql);
                    return pFailed;
                }
            }
        }
    }
}
