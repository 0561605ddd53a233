/*
 * Contract for tenant-scoped CanvasCourse storage, with lookups by tenant plus CanvasSisId or by
 * course id alone, keyword search, and add, save and delete.
 */
using EntityModels;
using System.Collections.Generic;

namespace Providers.IRepositories
{
    public interface ICanvasCourseRepository
    {
        List<CanvasCourse> GetCanvasCourses(long TenantId, ConnectionConfiguration connectionConfiguration);

        CanvasCourse GetCanvasCoursesByCanvasSisId(long TenantId, string CanvasSisId, ConnectionConfiguration connectionConfiguration);

        CanvasCourse FindCanvasCourse(long CanvasCourseId, ConnectionConfiguration connectionConfiguration);

        IEnumerable<CanvasCourse> Search(long TenantId, string keyword, ConnectionConfiguration connectionConfiguration);

        /// <summary>
        /// Add returns a long while Save and Delete return bool flags.
        /// </summary>
        long Add(CanvasCourse CanvasCourse, ConnectionConfiguration connectionConfiguration);

        bool Save(CanvasCourse CanvasCourse, ConnectionConfiguration connectionConfiguration);

        bool Delete(EntityBase entityBase, ConnectionConfiguration connectionConfiguration);
    }
}
