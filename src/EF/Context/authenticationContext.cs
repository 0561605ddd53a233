/*
 * Entity Framework 6 context for two authentication tables, OAuth2 configurations and per-user
 * access tokens. It opens on a connection string that the shared appConfig builds from the
 * caller's ConnectionConfiguration. It never creates or checks the schema, and it returns plain
 * entity objects without proxies.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Security.Claims;
using EntityModels;
using App.SystemFrameworks;

namespace Providers.EF.Context
{
    /// <summary>
    /// Tp manage local identity database
    /// https://docs.microsoft.com/en-us/ef/ef6/saving/transactions 
    /// </summary>
    public class authenticationContext : DbContext, IDisposable
    {
        /// <summary>
        /// Static, so every authenticationContext instance reads its connection string through the
        /// same appConfig object.
        /// </summary>
        public static appConfig _appConfig = new appConfig();

        /// <summary>
        /// Re-declaring IDisposable makes this the method a using block calls; it disposes the
        /// underlying DbContext and then suppresses finalization.
        /// </summary>
        public void Dispose()
        {
            base.Dispose();
            GC.SuppressFinalize(this);
        }

        public authenticationContext(ConnectionConfiguration connectionConfiguration)
            : base(_appConfig.ConnectionString(connectionConfiguration))
        {
            // A null initializer stops EF from creating or validating the database, so both tables
            // must already exist.
            Database.SetInitializer<authenticationContext>(null);
            this.Configuration.ProxyCreationEnabled = false;
        }
        #region "forauthentication"
        public DbSet<CanvasOAuth2Configuration> CanvasOAuth2Configurations { get; set; }
        public DbSet<CanvasUserAccessTokenConfiguration> CanvasUserAccessTokenConfigurations { get; set; }
        #endregion
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            #region "forauthentication"
            modelBuilder.Entity<CanvasOAuth2Configuration>().ToTable("CanvasOAuth2Configurations");
            modelBuilder.Entity<CanvasUserAccessTokenConfiguration>().ToTable("CanvasUserAccessTokenConfigurations");
            #endregion
        }
    }
}
