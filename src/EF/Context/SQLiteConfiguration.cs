using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Infrastructure;
using System.Data.SQLite;
using System.Data.SQLite.EF6;

namespace Providers.EF.Context
{
    /// <summary>
    /// Registers SQLite as the provider of every context in this assembly, where EF finds this
    /// class by itself, and opens the connections that the contexts ask for.
    /// </summary>
    public class SQLiteConfiguration : DbConfiguration, IDbConnectionFactory
    {
        public SQLiteConfiguration()
        {
            SetProviderFactory("System.Data.SQLite", SQLiteFactory.Instance);
            SetProviderServices("System.Data.SQLite", (DbProviderServices)SQLiteProviderFactory.Instance.GetService(typeof(DbProviderServices)));
            SetDefaultConnectionFactory(this);
        }

        /// <summary>
        /// A connection string is used as given; a bare name, such as the one a context's
        /// parameterless constructor hands EF, opens the database file of that name.
        /// </summary>
        public DbConnection CreateConnection(string nameOrConnectionString)
        {
            if (nameOrConnectionString.Contains("="))
            {
                return new SQLiteConnection(nameOrConnectionString);
            }
            return new SQLiteConnection(new SQLiteConnectionStringBuilder { DataSource = nameOrConnectionString }.ConnectionString);
        }
    }
}
