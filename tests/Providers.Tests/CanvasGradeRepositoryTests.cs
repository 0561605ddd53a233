/*
 * Exercises the grade repository on a fresh test database. It covers add, find, search, save,
 * delete, grouping a tenant's active grades by course, and the failure paths. Log checks pair each
 * action with 1 for success, 3 for a missing record or 2 for a failed database call.
 */
using System;
using System.Linq;
using EntityModels;
using Providers.EF.Repositories;
using Xunit;

namespace Providers.Tests
{
    public class CanvasGradeRepositoryTests
    {
        private readonly CanvasGradeRepositoryEF repository = new CanvasGradeRepositoryEF(new LoggerRepositoryEF());

        /// <summary>
        /// Adds a grade for the tenant and course and returns the new id. The grade is active
        /// unless a status is given.
        /// </summary>
        private long Add(ConnectionConfiguration db, long tenantId, long courseId, int status = 1)
        {
            return repository.Add(new CanvasGrade { TenantId = tenantId, CanvasCoursesId = courseId, Status = status, CreatedDate = DateTime.Now }, db);
        }

        [Fact]
        public void AddFindSearchSaveAndDeleteAGrade()
        {
            var db = TestDatabase.Create();
            long id = Add(db, 1, 112);
            Add(db, 2, 45);

            Assert.Equal(112, repository.FindCanvasGrade(id, db).CanvasCoursesId);
            // "12" is matched within course 112. Tenant 2's course 45 is not considered.
            Assert.Equal(new[] { id }, repository.Search(1, "12", db).Select(g => g.Id));
            Assert.Single(repository.GetCanvasGrades(1, db));

            // Save sets status 0 and the modifier. Find still returns the row afterwards, so Find
            // does not filter on status.
            Assert.True(repository.Save(new CanvasGrade { Id = id, TenantId = 1, Status = 0, ModifiedBy = "editor" }, db));
            CanvasGrade saved = repository.FindCanvasGrade(id, db);
            Assert.Equal((0, "editor"), (saved.Status, saved.ModifiedBy));

            Assert.True(repository.Delete(new EntityBase { Id = id }, db));
            Assert.Null(repository.FindCanvasGrade(id, db));
            TestDatabase.AssertLog(db, ("Add_CanvasGrade", 1), ("Add_CanvasGrade", 1), ("Save_CanvasGrade", 1), ("Delete_CanvasGrade", 1));
        }

        [Fact]
        public void ActiveEnrollmentCoursesGroupTheTenantsActiveGradesByCourse()
        {
            var db = TestDatabase.Create();
            Add(db, 1, 7);
            Add(db, 1, 3);
            Add(db, 1, 7);
            Add(db, 1, 8, status: 0);
            Add(db, 2, 9);

            // The two course-7 grades merge into one entry. Course 8 is inactive and course 9
            // belongs to tenant 2. Results come back in ascending course order, 3 before 7
            // although 7 was added first, each with its course id as id.
            Assert.Equal(new[] { (3L, 3L), (7L, 7L) }, repository.GetActiveEnrollmentCourses(1, db).Select(c => (c.id, c.CanvasCoursesId)));
        }

        [Fact]
        public void MissingRecordsRefusedAddsAndFailedReadsAreLogged()
        {
            var db = TestDatabase.Create();
            Assert.False(repository.Save(new CanvasGrade { Id = 9 }, db));
            Assert.False(repository.Delete(new EntityBase { Id = 9 }, db));
            TestDatabase.AssertLog(db, ("Save_CanvasGrade", 3), ("Delete_CanvasGrade", 3));

            var broken = TestDatabase.CreateLoggerOnly();
            Assert.Equal(-1, repository.Add(new CanvasGrade(), broken));
            Assert.Null(repository.GetCanvasGrades(1, broken));
            Assert.Null(repository.GetCanvasGradesByCanvasSisId(1, "1", broken));
            Assert.Null(repository.Search(1, "1", broken));
            Assert.Null(repository.FindCanvasGrade(1, broken));
            // A failed active-course read logs under the search action, not a get action.
            Assert.Null(repository.GetActiveEnrollmentCourses(1, broken));
            TestDatabase.AssertLog(broken, ("Add_CanvasGrade", 2), ("Get_CanvasGrades", 2), ("Get_CanvasGrades", 2), ("Search_CanvasGrades", 2), ("Find_CanvasGrade", 2), ("Search_CanvasGrades", 2));
            Assert.Contains("no such table: CanvasGrades", new LoggerRepositoryEF().GetLoggers(0, broken)[0].Message);
        }
    }
}
