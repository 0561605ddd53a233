/*
 * Checks the session-id lookups of the enrollment, grade and active-course repositories, which
 * share one database and one logger. Each lookup must match both tenant and key, and returns null
 * otherwise. Enrollments are keyed by their session text, while grades and active courses compare
 * the given text with their course id.
 */
using System;
using EntityModels;
using Providers.EF.Repositories;
using Xunit;

namespace Providers.Tests
{
    public class SisIdLookupTests
    {
        [Fact]
        public void LookupsBySisIdReturnTheTenantsMatchingActiveRowOrNull()
        {
            var db = TestDatabase.Create();
            var logger = new LoggerRepositoryEF();
            var enrollments = new CanvasEnrollmentRepositoryEF(logger);
            var grades = new CanvasGradeRepositoryEF(logger);
            var courses = new CanvasActiveEnrollmentCourseRepositoryEF(logger);
            // Each repository gets two courses, so a lookup has to pick the right row rather than
            // the first one.
            foreach (long course in new long[] { 11, 22 })
            {
                enrollments.Add(new CanvasEnrollment { TenantId = 1, CanvasCoursesId = course, escWorksSessionId = "S-" + course, Status = 1, CreatedDate = DateTime.Now }, db);
                grades.Add(new CanvasGrade { TenantId = 1, CanvasCoursesId = course, Status = 1, CreatedDate = DateTime.Now }, db);
                courses.Add(new CanvasActiveEnrollmentCourse { TenantId = 1, CanvasCoursesId = course, Status = 1, CreatedDate = DateTime.Now }, db);
            }

            Assert.Equal(22, enrollments.GetCanvasEnrollmentsByCanvasSisId(1, "S-22", db).CanvasCoursesId);
            Assert.Null(enrollments.GetCanvasEnrollmentsByCanvasSisId(1, "S-33", db));
            // Tenant 2 has no rows at all, so a correct key under the wrong tenant gives null.
            Assert.Null(enrollments.GetCanvasEnrollmentsByCanvasSisId(2, "S-22", db));
            Assert.Equal(22, grades.GetCanvasGradesByCanvasSisId(1, "22", db).CanvasCoursesId);
            Assert.Null(grades.GetCanvasGradesByCanvasSisId(1, "33", db));
            Assert.Null(grades.GetCanvasGradesByCanvasSisId(2, "22", db));
            Assert.Equal(22, courses.GetCanvasActiveEnrollmentCoursesByCanvasSisId(1, "22", db).CanvasCoursesId);
            Assert.Null(courses.GetCanvasActiveEnrollmentCoursesByCanvasSisId(1, "33", db));
            Assert.Null(courses.GetCanvasActiveEnrollmentCoursesByCanvasSisId(2, "22", db));
        }
    }
}
