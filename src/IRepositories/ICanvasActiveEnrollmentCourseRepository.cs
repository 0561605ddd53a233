/*
 * Contract for tenant-scoped CanvasActiveEnrollmentCourse storage; every member takes a
 * ConnectionConfiguration, the type appContext's constructor turns into a connection string
 * through appConfig.
 */
using EntityModels;
using System.Collections.Generic;

namespace Providers.IRepositories
{

    public interface ICanvasActiveEnrollmentCourseRepository
    {
        List<CanvasActiveEnrollmentCourse> GetCanvasActiveEnrollmentCourses(long TenantId, ConnectionConfiguration connectionConfiguration);

        CanvasActiveEnrollmentCourse GetCanvasActiveEnrollmentCoursesByCanvasSisId(long TenantId, string CanvasSisId, ConnectionConfiguration connectionConfiguration);

        /// <summary>
        /// Looks up by the record's own id, with no tenant id.
        /// </summary>
        CanvasActiveEnrollmentCourse FindCanvasActiveEnrollmentCourse(long CanvasActiveEnrollmentCourseId, ConnectionConfiguration connectionConfiguration);

        IEnumerable<CanvasActiveEnrollmentCourse> Search(long TenantId, string keyword, ConnectionConfiguration connectionConfiguration);

        long Add(CanvasActiveEnrollmentCourse CanvasActiveEnrollmentCourse, ConnectionConfiguration connectionConfiguration);

        bool Save(CanvasActiveEnrollmentCourse CanvasActiveEnrollmentCourse, ConnectionConfiguration connectionConfiguration);

        /// <summary>
        /// Takes the common EntityBase rather than the concrete type, as the other repository
        /// contracts do.
        /// </summary>
        bool Delete(EntityBase entityBase, ConnectionConfiguration connectionConfiguration);

        /// <summary>
        /// Returns CanvasActiveEnrollmentDto items; the same signature also appears on the
        /// enrollment and grade contracts.
        /// </summary>
        List<CanvasActiveEnrollmentDto> GetActiveEnrollmentCourses(long TenantId, ConnectionConfiguration connectionConfiguration);
    }
}
