/*
 * Exercises the active-enrollment-course repository against a fresh test database in each test.
 * The tests cover add, lookup, search, save and delete, then the grouping of active rows by
 * course, then the failure paths. Every repository call takes the connection configuration as its
 * last argument, so one repository instance works on whichever database a test passes in. Each
 * test ends by checking the log rows the repository wrote. Each expected entry pairs an action
 * with 1 for success, 3 for a missing record or 2 for a failed database call.
 */
using System;
using System.Linq;
using EntityModels;
using Providers.EF.Repositories;
using Xunit;

namespace Providers.Tests
{
    public class CanvasActiveEnrollmentCourseRepositoryTests
    {
        /// <summary>
        /// One repository serves all tests here. xUnit builds a new class instance for each test,
        /// and the database is picked per call.
        /// </summary>
        private readonly CanvasActiveEnrollmentCourseRepositoryEF repository = new CanvasActiveEnrollmentCourseRepositoryEF(new LoggerRepositoryEF());

        /// <summary>
        /// Adds a row for the tenant and course and returns the new id the repository reports. The
        /// row is active (status 1) unless a status is given.
        /// </summary>
        private long Add(ConnectionConfiguration db, long tenantId, long courseId, int status = 1)
        {
            return repository.Add(new CanvasActiveEnrollmentCourse { TenantId = tenantId, CanvasCoursesId = courseId, Status = status, CreatedDate = DateTime.Now }, db);
        }

        [Fact]
        public void AddFindSearchSaveAndDeleteAnActiveEnrollmentCourse()
        {
            var db = TestDatabase.Create();
            long id = Add(db, 1, 112);
            Add(db, 2, 45);

            Assert.Equal(112, repository.FindCanvasActiveEnrollmentCourse(id, db).CanvasCoursesId);
            // Search treats the text as part of the course id, so "12" matches course 112. Tenant
            // 2's course 45 is outside tenant 1's results.
            Assert.Equal(new[] { id }, repository.Search(1, "12", db).Select(c => c.Id));
            Assert.Single(repository.GetCanvasActiveEnrollmentCourses(1, db));

            // Save moves the row to tenant 3. The Find afterwards still returns it, so Find looks
            // up by id alone, not by tenant.
            Assert.True(repository.Save(new CanvasActiveEnrollmentCourse { Id = id, TenantId = 3, Status = 1 }, db));
            Assert.Equal(3, repository.FindCanvasActiveEnrollmentCourse(id, db).TenantId);

            Assert.True(repository.Delete(new EntityBase { Id = id }, db));
            Assert.Null(repository.FindCanvasActiveEnrollmentCourse(id, db));
            TestDatabase.AssertLog(db, ("Add_CanvasActiveEnrollmentCourse", 1), ("Add_CanvasActiveEnrollmentCourse", 1), ("Save_CanvasActiveEnrollmentCourse", 1), ("Delete_CanvasActiveEnrollmentCourse", 1));
        }

        [Fact]
        public void ActiveEnrollmentCoursesGroupTheTenantsActiveRowsByCourse()
        {
            var db = TestDatabase.Create();
            Add(db, 1, 5);
            Add(db, 1, 9);
            Add(db, 1, 5);
            Add(db, 1, 8, status: 0);
            Add(db, 2, 2);

            // Five rows collapse to two. The two course-5 rows merge, the status-0 course 8 drops
            // out, and so does tenant 2's course 2. Each result carries its course id as its id.
            Assert.Equal(new[] { (5L, 5L), (9L, 9L) }, repository.GetActiveEnrollmentCourses(1, db).Select(c => (c.id, c.CanvasCoursesId)));
        }

        [Fact]
        public void MissingRecordsRefusedAddsAndFailedReadsAreLogged()
        {
            var db = TestDatabase.Create();
            // Id 9 was never added, so Save and Delete both report false and log the
            // missing-record code 3.
            Assert.False(repository.Save(new CanvasActiveEnrollmentCourse { Id = 9 }, db));
            Assert.False(repository.Delete(new EntityBase { Id = 9 }, db));
            TestDatabase.AssertLog(db, ("Save_CanvasActiveEnrollmentCourse", 3), ("Delete_CanvasActiveEnrollmentCourse", 3));

            // This database has only the logger table. Every query fails with "no such table", and
            // each failure is logged with code 2 instead of throwing.
            var broken = TestDatabase.CreateLoggerOnly();
            Assert.Equal(-1, repository.Add(new CanvasActiveEnrollmentCourse(), broken));
            Assert.Null(repository.GetCanvasActiveEnrollmentCourses(1, broken));
            Assert.Null(repository.GetCanvasActiveEnrollmentCoursesByCanvasSisId(1, "1", broken));
            Assert.Null(repository.Search(1, "1", broken));
            Assert.Null(repository.FindCanvasActiveEnrollmentCourse(1, broken));
            // A failing GetActiveEnrollmentCourses logs under the search action name, as the last
            // expected log entry shows.
            Assert.Null(repository.GetActiveEnrollmentCourses(1, broken));
            TestDatabase.AssertLog(broken, ("Add_CanvasActiveEnrollmentCourse", 2), ("Get_CanvasActiveEnrollmentCourses", 2), ("Get_CanvasActiveEnrollmentCourses", 2), ("Search_CanvasActiveEnrollmentCourses", 2), ("Find_CanvasActiveEnrollmentCourse", 2), ("Search_CanvasActiveEnrollmentCourses", 2));
            Assert.Contains("no such table: CanvasActiveEnrollmentCourses", new LoggerRepositoryEF().GetLoggers(0, broken)[0].Message);
        }
    }
}
