using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using EntityModels;
using Providers.EF.Context;
using Xunit;

namespace Providers.Tests
{
    /// <summary>
    /// Makes database files from the shipped schema and reads back the log rows written to them.
    /// </summary>
    internal static class TestDatabase
    {
        public static readonly string Schema = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Schema.sql"));

        /// <summary>
        /// A new database holding every table of the schema.
        /// </summary>
        public static ConnectionConfiguration Create()
        {
            return Make(Schema);
        }

        /// <summary>
        /// A new database holding the Logger table alone, so every other query fails while the
        /// log rows are still written.
        /// </summary>
        public static ConnectionConfiguration CreateLoggerOnly()
        {
            return Make(Schema.Substring(Schema.IndexOf("CREATE TABLE Logger")));
        }

        public static void Run(string file, string sql)
        {
            using (var connection = new SQLiteConnection("Data Source=" + file))
            {
                connection.Open();
                using (var command = new SQLiteCommand(sql, connection))
                {
                    command.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Asserts the action and group of every log row of every tenant, in the order they were written.
        /// </summary>
        public static void AssertLog(ConnectionConfiguration configuration, params (string Action, long Group)[] expected)
        {
            using (var db = new loggerContext(configuration))
            {
                Assert.Equal(expected, db.Loggers.OrderBy(l => l.Id).ToList().Select(l => (l.Action, l.LoggerGroupId)));
            }
        }

        private static ConnectionConfiguration Make(string sql)
        {
            string file = Path.Combine(Path.GetTempPath(), "providers-" + Guid.NewGuid().ToString("N") + ".db");
            Run(file, sql);
            return new ConnectionConfiguration { CustomerId = "1001", DatabaseFile = file };
        }
    }
}
