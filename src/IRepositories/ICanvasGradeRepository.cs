/*
 * Contract for tenant-scoped CanvasGrade storage: list, lookup by CanvasSisId or by id, keyword
 * search, add, save and delete, each with its ConnectionConfiguration.
 */
using EntityModels;
using System.Collections.Generic;

namespace Providers.IRepositories
{
    public interface ICanvasGradeRepository
    {
        List<CanvasGrade> GetCanvasGrades(long TenantId, ConnectionConfiguration connectionConfiguration);

        /// <summary>
        /// Returns one CanvasGrade, not a list, for the tenant and CanvasSisId pair.
        /// </summary>
        CanvasGrade GetCanvasGradesByCanvasSisId(long TenantId, string CanvasSisId, ConnectionConfiguration connectionConfiguration);

        CanvasGrade FindCanvasGrade(long CanvasGradeId, ConnectionConfiguration connectionConfiguration);

        IEnumerable<CanvasGrade> Search(long TenantId, string keyword, ConnectionConfiguration connectionConfiguration);

        long Add(CanvasGrade CanvasGrade, ConnectionConfiguration connectionConfiguration);

        bool Save(CanvasGrade CanvasGrade, ConnectionConfiguration connectionConfiguration);

        bool Delete(EntityBase entityBase, ConnectionConfiguration connectionConfiguration);

        /// <summary>
        /// Also returns CanvasActiveEnrollmentDto items, matching the enrollment contracts.
        /// </summary>
        List<CanvasActiveEnrollmentDto> GetActiveEnrollmentCourses(long TenantId, ConnectionConfiguration connectionConfiguration);
    }
}
