/*
 * Exercises the enrollment repository on a fresh test database. It covers add, find, search, save,
 * a bulk cutoff update by session id, delete and the failure paths. It also covers the list of
 * courses whose active enrollments have a cutoff today. Log checks pair each action with 1 for
 * success, 3 for a missing record or 2 for a failed database call.
 */
using System;
using System.Linq;
using EntityModels;
using Providers.EF.Repositories;
using Xunit;

namespace Providers.Tests
{
    public class CanvasEnrollmentRepositoryTests
    {
        private readonly CanvasEnrollmentRepositoryEF repository = new CanvasEnrollmentRepositoryEF(new LoggerRepositoryEF());

        /// <summary>
        /// Adds an enrollment for the tenant, course, session and final-grade cutoff, and returns
        /// the new id. The row is active unless a status is given.
        /// </summary>
        private long Add(ConnectionConfiguration db, long tenantId, long courseId, string session, DateTime cutoff, int status = 1)
        {
            return repository.Add(new CanvasEnrollment { TenantId = tenantId, CanvasCoursesId = courseId, escWorksSessionId = session, FinalGradeCutOffDate = cutoff, Status = status, CreatedDate = DateTime.Now }, db);
        }

        [Fact]
        public void AddFindSearchSaveUpdateCutoffAndDeleteAnEnrollment()
        {
            var db = TestDatabase.Create();
            DateTime cutoff = new DateTime(2026, 3, 1);
            long id = Add(db, 1, 501, "S-501", cutoff);
            Add(db, 2, 502, "S-502", cutoff);

            Assert.Equal("S-501", repository.FindCanvasEnrollment(id, db).escWorksSessionId);
            // Search is limited to tenant 1 and returns only the row added for that tenant.
            Assert.Equal(new[] { id }, repository.Search(1, "501", db).Select(e => e.Id));
            Assert.Single(repository.GetCanvasEnrollments(1, db));

            // Save writes the new tenant id but not the session id. The "ignored" value never
            // reaches the row, so S-501 survives.
            Assert.True(repository.Save(new CanvasEnrollment { Id = id, TenantId = 2, Status = 1, escWorksSessionId = "ignored" }, db));
            CanvasEnrollment saved = repository.FindCanvasEnrollment(id, db);
            Assert.Equal((2L, "S-501"), (saved.TenantId, saved.escWorksSessionId));

            // The update selects rows by session, so only the S-502 enrollment moves five days.
            // The row just moved to tenant 2 keeps the old cutoff. Both rows now list under tenant
            // 2 in id order.
            Assert.True(repository.UpdateCutoffDate(cutoff.AddDays(5), "S-502", db));
            Assert.Equal(new[] { cutoff, cutoff.AddDays(5) }, repository.GetCanvasEnrollments(2, db).Select(e => e.FinalGradeCutOffDate));

            Assert.True(repository.Delete(new EntityBase { Id = id }, db));
            Assert.Null(repository.FindCanvasEnrollment(id, db));
            TestDatabase.AssertLog(db, ("Add_CanvasEnrollment", 1), ("Add_CanvasEnrollment", 1), ("Save_CanvasEnrollment", 1), ("Update_CutoffDate", 1), ("Delete_CanvasEnrollment", 1));
            // Of the five logged actions, only the cutoff update is read back under tenant id
            // 1001.
            Assert.Equal("Update_CutoffDate", new LoggerRepositoryEF().GetLoggers(1001, db).Single().Action);
        }

        [Fact]
        public void ActiveEnrollmentCoursesAreTheTenantsActiveCoursesWithACutoffToday()
        {
            var db = TestDatabase.Create();
            DateTime today = DateTime.Today;
            // Cutoffs at 23:00 and 00:00 today both count for course 7, and 09:00 counts for
            // course 3. Tomorrow's course 9, the inactive course 4 and tenant 2's course 5 drop
            // out. The result has one entry per course in ascending course order, with the course
            // id as its id.
            Add(db, 1, 7, "A", today.AddHours(23));
            Add(db, 1, 7, "B", today);
            Add(db, 1, 3, "C", today.AddHours(9));
            Add(db, 1, 9, "D", today.AddDays(1));
            Add(db, 1, 4, "E", today, status: 0);
            Add(db, 2, 5, "F", today);

            Assert.Equal(new[] { (3L, 3L), (7L, 7L) }, repository.GetActiveEnrollmentCourses(1, db).Select(c => (c.id, c.CanvasCoursesId)));
        }

        [Fact]
        public void MissingRecordsRefusedAddsAndFailedReadsAreLogged()
        {
            var db = TestDatabase.Create();
            Assert.False(repository.Save(new CanvasEnrollment { Id = 9 }, db));
            Assert.False(repository.Delete(new EntityBase { Id = 9 }, db));
            TestDatabase.AssertLog(db, ("Save_CanvasEnrollment", 3), ("Delete_CanvasEnrollment", 3));

            var broken = TestDatabase.CreateLoggerOnly();
            Assert.Equal(-1, repository.Add(new CanvasEnrollment(), broken));
            // UpdateCutoffDate reports failure by returning false rather than throwing.
            Assert.False(repository.UpdateCutoffDate(DateTime.Today, "S", broken));
            Assert.Null(repository.GetCanvasEnrollments(1, broken));
            Assert.Null(repository.GetCanvasEnrollmentsByCanvasSisId(1, "a", broken));
            Assert.Null(repository.Search(1, "a", broken));
            Assert.Null(repository.FindCanvasEnrollment(1, broken));
            // As with the other active-course reads, this failure logs under the search action
            // name.
            Assert.Null(repository.GetActiveEnrollmentCourses(1, broken));
            TestDatabase.AssertLog(broken, ("Add_CanvasEnrollment", 2), ("Update_CutoffDate", 2), ("Get_CanvasEnrollments", 2), ("Get_CanvasEnrollments", 2), ("Search_CanvasEnrollments", 2), ("Find_CanvasEnrollment", 2), ("Search_CanvasEnrollments", 2));
            Assert.Contains("no such table: CanvasEnrollments", new LoggerRepositoryEF().GetLoggers(0, broken)[0].Message);
        }
    }
}
