/*
 * Holds a single shared DbConnection for the whole process. SetConnectionInfoAndConnect must run
 * before Query. It opens a SqlClient or Npgsql connection according to DbmsType and replaces any
 * earlier one. Query runs its SQL text on that connection and loads every row into a DataTable.
 */
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using Npgsql;

namespace Melradex.Shared.DataConnection
{
    /// <summary>
    /// Holds the one connection to the dictionary database and runs SQL on it.
    /// </summary>
    public class SqlExecuter
    {
        private DbConnection _connection;

        public static SqlExecuter Instance { get; } = new SqlExecuter();

        public void SetConnectionInfoAndConnect(ConnectionInfo connectionInfo)
        {
            _connection?.Dispose();
            // Clearing the field first means a failed Open below leaves no connection set, rather
            // than the disposed one.
            _connection = null;
            DbConnection connection;
            // Any other DbmsType, such as PostgreSql, takes the Npgsql branch.
            if (connectionInfo.DbmsType == DbmsType.SqlServer)
            {
                connection = new SqlConnection(new SqlConnectionStringBuilder
                {
                    DataSource = connectionInfo.Server,
                    InitialCatalog = connectionInfo.Database,
                    UserID = connectionInfo.LogName,
                    Password = connectionInfo.LogPass
                }.ConnectionString);
            }
            else
            {
                connection = new NpgsqlConnection(new NpgsqlConnectionStringBuilder
                {
                    Host = connectionInfo.Server,
                    Database = connectionInfo.Database,
                    Username = connectionInfo.LogName,
                    Password = connectionInfo.LogPass
                }.ConnectionString);
            }
            connection.Open();
            // Stored only after Open succeeds.
            _connection = connection;
        }

        public DataTable Query(string sql)
        {
            // Before any connect, _connection is null and this throws NullReferenceException.
            using (DbCommand command = _connection.CreateCommand())
            {
                // The SQL runs exactly as given, with no parameters.
                command.CommandText = sql;
                using (DbDataReader reader = command.ExecuteReader())
                {
                    var table = new DataTable();
                    // Load reads the whole result into memory before the reader and command are
                    // disposed.
                    table.Load(reader);
                    return table;
                }
            }
        }
    }
}
