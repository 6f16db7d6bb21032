using System.Collections.Generic;
using System.Data;

namespace SeasonWorkshopCore.Database
{
    public enum CommandType
    {
        /// <summary>
        /// A statement that changes data.
        /// </summary>
        Text,
        /// <summary>
        /// A statement whose rows come back in ResultDataTable.
        /// </summary>
        Query
    }

    public enum DatabaseType
    {
        Server,
        Database
    }

    /// <summary>
    /// One parameterised statement for DBController.Execute, and what it gave back.
    /// </summary>
    public class CommandInfo
    {
        public string Sql { get; private set; }
        public CommandType Type { get; private set; }
        /// <summary>
        /// Whether the new row's identity is fetched into ResultAutoID after the statement.
        /// </summary>
        public bool UseAutoID { get; private set; }
        public List<IDataParameter> ParameterList { get; private set; }
        public long ResultAutoID { get; set; }
        public DataTable ResultDataTable { get; set; }

        /// <summary>
        /// A statement that inserts a row and asks for its identity.
        /// </summary>
        public CommandInfo(string pSql) : this(pSql, CommandType.Text, true)
        {
        }

        public CommandInfo(string pSql, CommandType pType, bool pUseAutoID)
        {
            Sql = pSql;
            Type = pType;
            UseAutoID = pUseAutoID;
            ParameterList = new List<IDataParameter>();
            ResultAutoID = -1;
        }
    }
}
