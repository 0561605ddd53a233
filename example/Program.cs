/*
 * Builds a fresh SQLite database from Schema.sql, then runs the tenant, course, enrollment and
 * logger repositories against it. It adds a tenant and reads it back by customer id, then adds one
 * course and two enrollments for it. It then moves the course's cutoff to today, saves the course,
 * and prints the enrollments, the active-enrollment courses, a session-id search and the tenant's
 * log rows. One ConnectionConfiguration points every call at the same file, and one logger
 * repository instance is handed to the other three.
 */
using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using EntityModels;
using Providers.EF.Repositories;

namespace Example
{
    /// <summary>
    /// A short flow through the repositories on a new database made from the shipped schema.
    /// </summary>
    public class Program
    {
        public static void Main()
        {
            string file = Path.Combine(Path.GetTempPath(), "providers-example.db");
            // Removing the last run's file makes the schema script run against an empty database;
            // File.Delete does nothing when the file is absent.
            File.Delete(file);
            using (var connection = new SQLiteConnection("Data Source=" + file))
            {
                connection.Open();
                // Schema.sql is read from the output directory, and all its statements run as one
                // command before any repository opens the file.
                using (var command = new SQLiteCommand(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Schema.sql")), connection))
                {
                    command.ExecuteNonQuery();
                }
            }
            var configuration = new ConnectionConfiguration { CustomerId = "1001", DatabaseFile = file };
            var logger = new LoggerRepositoryEF();
            var tenants = new TenantRepositoryEF(logger);
            var courses = new CanvasCourseRepositoryEF(logger);
            var enrollments = new CanvasEnrollmentRepositoryEF(logger);

            long tenantId = tenants.Add(new Tenant { Name = "Example College", CustomerId = "1001", Status = 1, CreatedBy = "admin", ModifiedBy = "admin", CreatedDate = DateTime.Now }, configuration);
            Tenant tenant = tenants.GetTenantsByCustomerId("1001", configuration);
            Console.WriteLine("Tenant " + tenantId + " found by customer id: " + tenant.Name);

            // The enrollments below reuse CanvasCoursesId 501 and session S-501; the course's
            // cutoff starts 14 days ahead.
            var course = new CanvasCourse { TenantId = tenantId, CanvasCoursesId = 501, telreLiaSessionId = "S-501", StartDate = DateTime.Today.AddMonths(-2), EndDate = DateTime.Today.AddDays(7), FinalGradeCutOffDate = DateTime.Today.AddDays(14), Status = 1, CreatedBy = "admin", ModifiedBy = "admin", CreatedDate = DateTime.Now };
            Console.WriteLine("Course added with id " + courses.Add(course, configuration));
            foreach (string student in new[] { "first", "second" })
            {
                long id = enrollments.Add(new CanvasEnrollment { TenantId = tenantId, CanvasCoursesId = 501, escWorksSessionId = "S-501", FinalGradeCutOffDate = course.FinalGradeCutOffDate, Status = 1, CreatedBy = student, ModifiedBy = student, CreatedDate = DateTime.Now }, configuration);
                Console.WriteLine("Enrollment added with id " + id);
            }

            // The cutoff moves to today only after the enrollments have copied the old date, so
            // their printed cutoffs show whatever the repositories did with them.
            course.FinalGradeCutOffDate = DateTime.Today;
            Console.WriteLine("Course saved with today's cutoff: " + courses.Save(course, configuration));
            foreach (CanvasEnrollment enrollment in enrollments.GetCanvasEnrollments(tenantId, configuration))
            {
                Console.WriteLine("Enrollment " + enrollment.Id + " cutoff: " + enrollment.FinalGradeCutOffDate.ToShortDateString());
            }
            foreach (CanvasActiveEnrollmentDto active in enrollments.GetActiveEnrollmentCourses(tenantId, configuration))
            {
                Console.WriteLine("Course with enrollments due today: " + active.CanvasCoursesId);
            }
            // 'S-5' is a prefix of the course's session id S-501.
            Console.WriteLine("Courses matching 'S-5': " + string.Join(", ", courses.Search(tenantId, "S-5", configuration).Select(c => c.telreLiaSessionId)));

            foreach (Logger row in logger.GetLoggers(tenantId, configuration))
            {
                Console.WriteLine("Log " + row.LoggerGroupId + " " + row.Action + ": " + row.Message);
            }
        }
    }
}
