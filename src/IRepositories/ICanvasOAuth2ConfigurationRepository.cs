/*
 * Contract for tenant-scoped CanvasOAuth2Configuration storage with a per-call
 * ConnectionConfiguration; it covers the same record type as IAccessLevelGroupRepository, which
 * takes no connection argument.
 */
using EntityModels;
using System.Collections.Generic;

namespace Providers.IRepositories
{
    public interface ICanvasOAuth2ConfigurationRepository
    {
        List<CanvasOAuth2Configuration> GetCanvasOAuth2Configurations(long TenantId, ConnectionConfiguration connectionConfiguration);

        /// <summary>
        /// Selects by the CustomerId string within the tenant and returns one record.
        /// </summary>
        CanvasOAuth2Configuration GetCanvasOAuth2ConfigurationsByCustomerId(long TenantId, string CustomerId, ConnectionConfiguration connectionConfiguration);

        /// <summary>
        /// Takes only the record id, so no tenant filter is part of this call.
        /// </summary>
        CanvasOAuth2Configuration FindCanvasOAuth2Configuration(long CanvasOAuth2ConfigurationId, ConnectionConfiguration connectionConfiguration);

        IEnumerable<CanvasOAuth2Configuration> Search(long TenantId, string keyword, ConnectionConfiguration connectionConfiguration);

        long Add(CanvasOAuth2Configuration CanvasOAuth2Configuration, ConnectionConfiguration connectionConfiguration);

        bool Save(CanvasOAuth2Configuration CanvasOAuth2Configuration, ConnectionConfiguration connectionConfiguration);

        bool Delete(EntityBase entityBase, ConnectionConfiguration connectionConfiguration);
    }
}
