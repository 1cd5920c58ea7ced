using System;

namespace Melradex.Shared.DataConnection
{
    public enum ApplicationName
    {
        CitectTranslator
    }

    public enum DbmsType
    {
        SqlServer,
        PostgreSql
    }

    /// <summary>
    /// Where and as whom SqlExecuter connects. Plant, area, unit, user name and the project ids
    /// scope the product's project data; the dictionary tables do not depend on them.
    /// </summary>
    public class ConnectionInfo
    {
        public ConnectionInfo(ApplicationName application, DbmsType dbmsType, string server, string database,
                              string logName, string logPass, string plant, string area, string unit,
                              string userName, string engProjId, string projId)
        {
            DbmsType = dbmsType;
            Server = server;
            Database = database;
            LogName = logName;
            LogPass = logPass;
        }

        public DbmsType DbmsType { get; }
        public string Server { get; }
        public string Database { get; }
        public string LogName { get; }
        public string LogPass { get; }

        public static DbmsType ConvertDbmsStringToType(string dbms)
        {
            switch ((dbms ?? string.Empty).ToUpper())
            {
                case "SQLSERVER":
                    return DbmsType.SqlServer;
                case "POSTGRESQL":
                    return DbmsType.PostgreSql;
                default:
                    throw new ArgumentException($"Unknown DBMS type '{dbms}': expected SQLSERVER or POSTGRESQL");
            }
        }
    }
}
