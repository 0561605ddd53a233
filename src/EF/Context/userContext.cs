/*
 * Entity Framework 6 context for CanvasUser rows, opened on a connection string from the shared
 * appConfig. It never initializes the database itself. Its model registers the
 * UserEntityConfiguration fluent mapping and names the table.
 */
using EntityModels;
using App.SystemFrameworks;
using Providers.EntityConfiguration;
using System.Data.Entity;

namespace Providers.EF.Context
{
    /// <summary>
    /// Database Management for user
    /// https://www.entityframeworktutorial.net/entityframework6/fluent-api-tutorial.aspx
    /// </summary>
    public class userContext : DbContext, System.IDisposable
    {
        public static appConfig _appConfig = new appConfig();

        public void Dispose()
        {
            base.Dispose();
            System.GC.SuppressFinalize(this);
        }

        public userContext(ConnectionConfiguration connectionConfiguration)
            : base(_appConfig.ConnectionString(connectionConfiguration))
        {
            // Null initializer: EF neither creates nor checks the schema, so the CanvasUsers table
            // must exist beforehand.
            Database.SetInitializer<userContext>(null);
            this.Configuration.ProxyCreationEnabled = false;
        }

        public DbSet<CanvasUser> Users { get; set; }
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // The configuration class is registered first, and the ToTable call then maps
            // CanvasUser to the CanvasUsers table.
            modelBuilder.Configurations.Add(new UserEntityConfiguration());
            modelBuilder.Entity<CanvasUser>().ToTable("CanvasUsers");
        }
    }
}
