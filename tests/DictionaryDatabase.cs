/*
 * Builds the test database and gives the tests two helpers: Call runs a facade method by its
 * registered name, and Select runs generated SQL with a key. xUnit creates each fixture once per
 * collection. Its constructor wipes the public schema, runs the schema file and then the data
 * files in order, and opens the dictionary through the facade, so every test starts with the
 * dictionary open.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Melradex.DataModel.DataDictionary;
using Melradex.Services;
using Npgsql;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Melradex.DataDictionary.Tests
{
    /// <summary>
    /// Creates the dictionary tables from the shipped schema in the test database, fills them with the
    /// sample dictionary, and opens the dictionary through the facade, as the program does.
    /// </summary>
    public class DictionaryDatabase
    {
        /// <summary>
        /// Each connection setting comes from an environment variable and falls back to a local
        /// default.
        /// </summary>
        public static readonly string Server = Environment.GetEnvironmentVariable("DD_SERVER") ?? "localhost";
        public static readonly string Database = Environment.GetEnvironmentVariable("DD_DATABASE") ?? "melradex_dd";
        public static readonly string User = Environment.GetEnvironmentVariable("DD_USER") ?? "melradex";
        public static readonly string Password = Environment.GetEnvironmentVariable("DD_PASSWORD") ?? "melradex";

        public DictionaryDatabase() : this("SampleDictionary.sql")
        {
        }

        protected DictionaryDatabase(params string[] dataFiles)
        {
            // CASCADE drops whatever an earlier run or the other fixture left in the shared
            // database; this is also why test parallelization is disabled for the assembly.
            Execute("DROP SCHEMA public CASCADE; CREATE SCHEMA public;");
            Execute(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "DataDictionarySchema.sql")));
            foreach (string dataFile in dataFiles)
            {
                Execute(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data", dataFile)));
            }
            // Opening through the facade loads the dictionary just written; if this assertion
            // fails, the fixture fails and so does every test in its collection.
            Assert.Equal(1, Call("OpenConnection", Server, Database, User, Password, "POSTGRESQL").Result);
        }

        public static (object Result, ServiceEventArgs Args) Call(string method, params object[] values)
        {
            // The values fill slots 0 upward, and the same args object is returned, so tests can
            // read the arrays the facade writes back into it.
            var args = new ServiceEventArgs();
            for (int i = 0; i < values.Length; i++)
            {
                args[i] = values[i];
            }
            return (new DataDictionaryServiceFacade().Invoke(method, args), args);
        }

        /// <summary>Runs SQL with its ? bound to the key and answers the first column.</summary>
        public static List<string> Select(string sql, int key)
        {
            var values = new List<string>();
            // Each ? becomes the key's decimal text, so "CMPNT_ID = ?" with key 2 runs as
            // "CMPNT_ID = 2"; values are read as strings so tests compare text.
            using (var connection = Connect())
            using (var command = new NpgsqlCommand(sql.Replace("?", key.ToString()), connection))
            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    values.Add(Convert.ToString(reader[0]));
                }
            }
            return values;
        }

        private static void Execute(string sql)
        {
            using (var connection = Connect())
            using (var command = new NpgsqlCommand(sql, connection))
            {
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Opens a new connection on every call, which the caller's using statement disposes.
        /// </summary>
        private static NpgsqlConnection Connect()
        {
            var connection = new NpgsqlConnection(new NpgsqlConnectionStringBuilder
            {
                Host = Server, Database = Database, Username = User, Password = Password
            }.ConnectionString);
            connection.Open();
            return connection;
        }
    }

    [CollectionDefinition("dictionary")]
    public class DictionaryCollection : ICollectionFixture<DictionaryDatabase>
    {
    }

    /// <summary>The sample dictionary with data/ExtendedDictionary.sql added.</summary>
    public sealed class ExtendedDictionaryDatabase : DictionaryDatabase
    {
        public ExtendedDictionaryDatabase() : base("SampleDictionary.sql", "ExtendedDictionary.sql")
        {
        }
    }

    [CollectionDefinition("extended dictionary")]
    public class ExtendedDictionaryCollection : ICollectionFixture<ExtendedDictionaryDatabase>
    {
    }
}
