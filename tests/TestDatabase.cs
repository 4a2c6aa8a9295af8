/*
 * Gives every test the same starting point: a SQLite file at the configured Default connection
 * string, deleted and rebuilt from Schema.sql. Small helpers open their own connection for each
 * call to run raw SQL, read rows and count them. Because all tests share that one file, the
 * assembly turns off xUnit's parallel test runs.
 */
using System.Collections.Generic;
using System.Configuration;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using Dapper;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DP900Library.Tests
{
    /// <summary>
    /// Makes a new database from Schema.sql at the configured Default connection string.
    /// </summary>
    public static class TestDatabase
    {
        public static string ConnectionString => ConfigurationManager.ConnectionStrings["Default"].ConnectionString;

        public static void Create()
        {
            // File.Delete does not throw when the file is missing, so this also works on the first
            // run; Schema.sql is read relative to the working directory.
            File.Delete(new SQLiteConnectionStringBuilder(ConnectionString).DataSource);
            Execute(File.ReadAllText("Schema.sql"));
        }

        public static void Execute(string sql)
        {
            // Each call opens and disposes its own connection, so no connection stays open on the
            // file between calls.
            using (var connection = new SQLiteConnection(ConnectionString))
            {
                connection.Execute(sql);
            }
        }

        public static List<T> Query<T>(string sql)
        {
            using (var connection = new SQLiteConnection(ConnectionString))
            {
                // ToList runs the query fully before the connection is disposed.
                return connection.Query<T>(sql).ToList();
            }
        }

        public static long Count(string table)
        {
            // SQLite returns COUNT(*) as a 64-bit integer, which is why it is read here as a long.
            return Query<long>("SELECT COUNT(*) FROM " + table).Single();
        }
    }
}
