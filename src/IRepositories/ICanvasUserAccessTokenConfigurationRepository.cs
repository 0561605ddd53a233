/*
 * Contract for tenant-scoped CanvasUserAccessTokenConfiguration storage, with lookups by
 * telreLiaUserSid, by tenant alone or by record id, plus keyword search and the usual add, save
 * and delete.
 */
using EntityModels;
using System.Collections.Generic;

namespace Providers.IRepositories
{
    public interface ICanvasUserAccessTokenConfigurationRepository
    {
        List<CanvasUserAccessTokenConfiguration> GetCanvasUserAccessTokenConfigurations(long TenantId, ConnectionConfiguration connectionConfiguration);

        /// <summary>
        /// Combines the tenant id with the telreLiaUserSid string to select one record.
        /// </summary>
        CanvasUserAccessTokenConfiguration GetCanvasUserAccessTokenConfigurationsBytelreLiaUserSid(long TenantId, string telreLiaUserSid, ConnectionConfiguration connectionConfiguration);

        /// <summary>
        /// Takes only the tenant id and connection; there is no customer id parameter, and it
        /// returns a single record for the tenant.
        /// </summary>
        CanvasUserAccessTokenConfiguration GetCanvasUserAccessTokenConfigurationsByCustomerId(long TenantId, ConnectionConfiguration connectionConfiguration);

        CanvasUserAccessTokenConfiguration FindCanvasUserAccessTokenConfiguration(long CanvasUserAccessTokenConfigurationId, ConnectionConfiguration connectionConfiguration);

        IEnumerable<CanvasUserAccessTokenConfiguration> Search(long TenantId, string keyword, ConnectionConfiguration connectionConfiguration);

        long Add(CanvasUserAccessTokenConfiguration CanvasUserAccessTokenConfiguration, ConnectionConfiguration connectionConfiguration);

        bool Save(CanvasUserAccessTokenConfiguration CanvasUserAccessTokenConfiguration, ConnectionConfiguration connectionConfiguration);

        bool Delete(EntityBase entityBase, ConnectionConfiguration connectionConfiguration);
    }
}
