/*
 * Entity Framework 6 context whose connection string the shared appConfig builds from the
 * ConnectionConfiguration given; it maps six entity sets to fixed table names and turns off schema
 * initialization and proxy creation.
 */
using App.SystemFrameworks;
using EntityModels;
using System;
using System.Data.Entity;

namespace Providers.EF.Context
{
    public class appContext : DbContext
    {
        /// <summary>
        /// Static because the base-constructor call reads it, and instance fields cannot be used
        /// there; one instance serves every context.
        /// </summary>
        public static appConfig _appConfig = new appConfig();

        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }

        public appContext(ConnectionConfiguration connectionConfiguration)  : base(_appConfig.ConnectionString(connectionConfiguration))
        {
            // With no initializer EF neither creates nor checks the schema, so the tables must
            // already exist.
            Database.SetInitializer<appContext>(null);
            // Entities load as plain objects, so navigation properties are not lazily loaded and
            // related data must be loaded explicitly.
            this.Configuration.ProxyCreationEnabled = false;
        }

        public DbSet<Tenant> Tenants { get; set; }

        public DbSet<CanvasCourse> CanvasCourses { get; set; }

        public DbSet<CanvasEnrollment> CanvasEnrollments { get; set; }

        public DbSet<CanvasSubAccount> CanvasSubAccounts { get; set; }

        public DbSet<CanvasActiveEnrollmentCourse> CanvasActiveEnrollmentCourses { get; set; }
        
        public DbSet<CanvasGrade> CanvasGrades { get; set; }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            modelBuilder.Entity<Tenant>().ToTable("Tenants");

            modelBuilder.Entity<CanvasCourse>().ToTable("CanvasCourses");

            modelBuilder.Entity<CanvasEnrollment>().ToTable("CanvasEnrollments");

            modelBuilder.Entity<CanvasSubAccount>().ToTable("CanvasSubAccounts");

            modelBuilder.Entity<CanvasActiveEnrollmentCourse>().ToTable("CanvasActiveEnrollmentCourses");
            
            modelBuilder.Entity<CanvasGrade>().ToTable("CanvasGrades");
        }
    }
}
