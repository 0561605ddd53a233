/*
 * Contract for tenant-scoped CanvasSubAccount storage, each call naming its
 * ConnectionConfiguration.
 */
using EntityModels;
using System.Collections.Generic;

namespace Providers.IRepositories
{
    public interface ICanvasSubAccountRepository
    {
        List<CanvasSubAccount> GetCanvasSubAccounts(long TenantId, ConnectionConfiguration connectionConfiguration);

        /// <summary>
        /// Unlike the course, enrollment and grade contracts, the secondary lookup takes a numeric
        /// DepartmentId rather than a CanvasSisId string.
        /// </summary>
        CanvasSubAccount GetCanvasSubAccountsByDepartmentId(long TenantId, long DepartmentId, ConnectionConfiguration connectionConfiguration);

        CanvasSubAccount FindCanvasSubAccount(long CanvasSubAccountId, ConnectionConfiguration connectionConfiguration);

        IEnumerable<CanvasSubAccount> Search(long TenantId, string keyword, ConnectionConfiguration connectionConfiguration);

        /// <summary>
        /// Add returns a long; Save and Delete return bool.
        /// </summary>
        long Add(CanvasSubAccount CanvasSubAccount, ConnectionConfiguration connectionConfiguration);

        bool Save(CanvasSubAccount CanvasSubAccount, ConnectionConfiguration connectionConfiguration);

        bool Delete(EntityBase entityBase, ConnectionConfiguration connectionConfiguration);
    }
}
