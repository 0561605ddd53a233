using EntityModels;
using System.Data.SQLite;

namespace App.SystemFrameworks
{
    /// <summary>
    /// Turns a connection configuration into the connection string of the database it names.
    /// </summary>
    public class appConfig
    {
        public string ConnectionString(ConnectionConfiguration connectionConfiguration)
        {
            return new SQLiteConnectionStringBuilder { DataSource = connectionConfiguration.DatabaseFile }.ConnectionString;
        }
    }
}
