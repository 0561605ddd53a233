/*
 * Entity Framework 6 context over the single Logger table. Its connection string comes from
 * appConfig for the given ConnectionConfiguration, and schema initialization and proxy creation
 * are turned off.
 */
using System;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using EntityModels;
using App.SystemFrameworks;

namespace Providers.EF.Context
{
    /// <summary>
    /// To manage logger database
    /// https://docs.microsoft.com/en-us/ef/ef6/saving/transactions 
    /// </summary>
    public class loggerContext : DbContext, IDisposable
    {
        public static appConfig _appConfig = new appConfig();

        public void Dispose()
        {
            base.Dispose();
            GC.SuppressFinalize(this);
        }

        public loggerContext(ConnectionConfiguration connectionConfiguration)
            : base(_appConfig.ConnectionString(connectionConfiguration))
        {
            Database.SetInitializer<loggerContext>(null);
            // Without proxies, Logger entities stay plain objects, and no lazy loading is
            // attempted after the context is disposed.
            this.Configuration.ProxyCreationEnabled = false;
        }
        public DbSet<Logger> Loggers { get; set; }
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            modelBuilder.Entity<Logger>().ToTable("Logger");
        }
    }
}
