using System.Configuration;
using System.Data.SQLite;
using System.IO;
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
            File.Delete(new SQLiteConnectionStringBuilder(ConnectionString).DataSource);
            Execute(File.ReadAllText("Schema.sql"));
        }

        public static void Execute(string sql)
        {
            using (var connection = new SQLiteConnection(ConnectionString))
            {
                connection.Execute(sql);
            }
        }

        public static long Count(string table)
        {
            using (var connection = new SQLiteConnection(ConnectionString))
            {
                return connection.ExecuteScalar<long>("SELECT COUNT(*) FROM " + table);
            }
        }
    }
}
