/*
 * Exercises the course repository on a fresh test database. It covers add, lookup by id and by
 * session id, search, delete and the failure paths. It also covers a save that matches on course
 * id and carries a new final-grade cutoff over to enrollments. The save test uses an enrollment
 * repository on the same database to observe that cascade. Log checks pair each action with 1 for
 * success, 3 for a missing record or 2 for a failed database call.
 */
using System;
using System.Linq;
using EntityModels;
using Providers.EF.Repositories;
using Xunit;

namespace Providers.Tests
{
    public class CanvasCourseRepositoryTests
    {
        private readonly CanvasCourseRepositoryEF repository = new CanvasCourseRepositoryEF(new LoggerRepositoryEF());

        [Fact]
        public void AddFindGetSearchAndDeleteACourse()
        {
            var db = TestDatabase.Create();
            long id = repository.Add(new CanvasCourse { TenantId = 1, CanvasCoursesId = 501, telreLiaSessionId = "S-501", Status = 1, CreatedDate = DateTime.Now }, db);
            repository.Add(new CanvasCourse { TenantId = 2, CanvasCoursesId = 502, telreLiaSessionId = "S-502", Status = 1, CreatedDate = DateTime.Now }, db);

            Assert.Equal(501, repository.FindCanvasCourse(id, db).CanvasCoursesId);
            // The session-id lookup needs both tenant and session to match. Tenant 1 finds S-501,
            // while an unknown session or tenant 2 gives null.
            Assert.Equal(id, repository.GetCanvasCoursesByCanvasSisId(1, "S-501", db).Id);
            Assert.Null(repository.GetCanvasCoursesByCanvasSisId(1, "S-999", db));
            Assert.Null(repository.GetCanvasCoursesByCanvasSisId(2, "S-501", db));
            // Search matches "S-5" against tenant 1 rows only, so tenant 2's S-502 is left out.
            Assert.Equal(new[] { id }, repository.Search(1, "S-5", db).Select(c => c.Id));
            Assert.Single(repository.GetCanvasCourses(1, db));

            Assert.True(repository.Delete(new EntityBase { Id = id }, db));
            Assert.Null(repository.FindCanvasCourse(id, db));
            TestDatabase.AssertLog(db, ("Add_CanvasCourse", 1), ("Add_CanvasCourse", 1), ("Delete_CanvasCourse", 1));
        }

        [Fact]
        public void SaveMatchesOnCourseIdAndMovesTheCutoffOfItsActiveEnrollments()
        {
            var db = TestDatabase.Create();
            var enrollments = new CanvasEnrollmentRepositoryEF(new LoggerRepositoryEF());
            // Two distinct cutoffs let the test tell which enrollments were moved.
            DateTime oldCutoff = new DateTime(2026, 1, 10), newCutoff = new DateTime(2026, 2, 20);
            long courseId = repository.Add(new CanvasCourse { TenantId = 1, CanvasCoursesId = 501, telreLiaSessionId = "S-501", FinalGradeCutOffDate = oldCutoff, Status = 1, CreatedDate = DateTime.Now }, db);
            // Three enrollments share the course's session, and one of them is inactive. A fourth
            // has a different session. Only the active rows with the matching session should move.
            foreach (var (session, status) in new[] { ("S-501", 1), ("S-501", 1), ("S-501", 0), ("S-777", 1) })
            {
                enrollments.Add(new CanvasEnrollment { TenantId = 1, CanvasCoursesId = 501, escWorksSessionId = session, FinalGradeCutOffDate = oldCutoff, Status = status, CreatedDate = DateTime.Now }, db);
            }

            // The course passed to Save has no Id set, so Save must locate the stored row through
            // CanvasCoursesId 501.
            Assert.True(repository.Save(new CanvasCourse { TenantId = 1, CanvasCoursesId = 501, telreLiaSessionId = "S-501", FinalGradeCutOffDate = newCutoff, EndDate = newCutoff, Status = 1, ModifiedBy = "editor" }, db));

            CanvasCourse saved = repository.FindCanvasCourse(courseId, db);
            Assert.Equal((newCutoff, newCutoff, "editor"), (saved.FinalGradeCutOffDate, saved.EndDate, saved.ModifiedBy));
            // Enrollment ids 1 to 4 are the four rows added above on a fresh database. The two
            // active S-501 rows get the new cutoff. The inactive S-501 row and the S-777 row keep
            // the old one.
            Assert.Equal(new[] { newCutoff, newCutoff, oldCutoff, oldCutoff }, Enumerable.Range(1, 4).Select(i => enrollments.FindCanvasEnrollment(i, db).FinalGradeCutOffDate));
            // The cutoff update is logged before the course save, so Save moves the enrollments
            // first and then logs its own success.
            TestDatabase.AssertLog(db, ("Add_CanvasCourse", 1), ("Add_CanvasEnrollment", 1), ("Add_CanvasEnrollment", 1), ("Add_CanvasEnrollment", 1), ("Add_CanvasEnrollment", 1), ("Update_CutoffDate", 1), ("Save_CanvasCourse", 1));
        }

        [Fact]
        public void MissingRecordsRefusedAddsAndFailedReadsAreLogged()
        {
            var db = TestDatabase.Create();
            // No course 9 exists, so Save by course id fails in the same way as Delete by row id.
            Assert.False(repository.Save(new CanvasCourse { CanvasCoursesId = 9 }, db));
            Assert.False(repository.Delete(new EntityBase { Id = 9 }, db));
            TestDatabase.AssertLog(db, ("Save_CanvasCourse", 3), ("Delete_CanvasCourse", 3));

            var broken = TestDatabase.CreateLoggerOnly();
            Assert.Equal(-1, repository.Add(new CanvasCourse(), broken));
            Assert.Null(repository.GetCanvasCourses(1, broken));
            Assert.Null(repository.GetCanvasCoursesByCanvasSisId(1, "a", broken));
            Assert.Null(repository.Search(1, "a", broken));
            Assert.Null(repository.FindCanvasCourse(1, broken));
            TestDatabase.AssertLog(broken, ("Add_CanvasCourse", 2), ("Get_CanvasCourses", 2), ("Get_CanvasCourses", 2), ("Search_CanvasCourses", 2), ("Find_CanvasCourse", 2));
            // The first log row of the broken database, read under tenant id 0, comes from the
            // failed Add and carries the database error text.
            Assert.Contains("no such table: CanvasCourses", new LoggerRepositoryEF().GetLoggers(0, broken)[0].Message);
        }
    }
}
