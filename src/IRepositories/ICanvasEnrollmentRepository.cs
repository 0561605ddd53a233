/*
 * Contract for tenant-scoped CanvasEnrollment storage and queries, following the same per-call
 * ConnectionConfiguration pattern as the other Canvas repository contracts.
 */
using EntityModels;
using System.Collections.Generic;

namespace Providers.IRepositories
{
    public interface ICanvasEnrollmentRepository
    {
        List<CanvasEnrollment> GetCanvasEnrollments(long TenantId, ConnectionConfiguration connectionConfiguration);

        CanvasEnrollment GetCanvasEnrollmentsByCanvasSisId(long TenantId, string CanvasSisId, ConnectionConfiguration connectionConfiguration);

        CanvasEnrollment FindCanvasEnrollment(long CanvasEnrollmentId, ConnectionConfiguration connectionConfiguration);

        IEnumerable<CanvasEnrollment> Search(long TenantId, string keyword, ConnectionConfiguration connectionConfiguration);

        long Add(CanvasEnrollment CanvasEnrollment, ConnectionConfiguration connectionConfiguration);

        bool Save(CanvasEnrollment CanvasEnrollment, ConnectionConfiguration connectionConfiguration);

        bool Delete(EntityBase entityBase, ConnectionConfiguration connectionConfiguration);

        /// <summary>
        /// Shares its signature and DTO result with the active-enrollment-course and grade
        /// contracts.
        /// </summary>
        List<CanvasActiveEnrollmentDto> GetActiveEnrollmentCourses(long TenantId, ConnectionConfiguration connectionConfiguration);

        /// <summary>
        /// Keyed by the telreliaSessionID string rather than a tenant id, and reports its outcome
        /// as a bool.
        /// </summary>
        bool UpdateCutoffDate(System.DateTime CutoffDate, string telreliaSessionID, ConnectionConfiguration connectionConfiguration);
    }
}
