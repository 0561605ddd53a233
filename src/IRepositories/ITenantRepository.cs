/*
 * Contract for Tenant storage: listing and search span all tenants, with single lookups by
 * CustomerId string or by Id.
 */
using EntityModels;
using System.Collections.Generic;

namespace Providers.IRepositories
{
    public interface ITenantRepository
    {
        List<Tenant> GetTenants(ConnectionConfiguration connectionConfiguration);

        /// <summary>
        /// Returns a single Tenant matched by the CustomerId string.
        /// </summary>
        Tenant GetTenantsByCustomerId(string CustomerId, ConnectionConfiguration connectionConfiguration);

        Tenant FindTenant(long Id, ConnectionConfiguration connectionConfiguration);

        /// <summary>
        /// Search takes only a keyword, so it is not narrowed to one tenant.
        /// </summary>
        IEnumerable<Tenant> Search(string keyword, ConnectionConfiguration connectionConfiguration);

        long Add(Tenant Tenant, ConnectionConfiguration connectionConfiguration);

        bool Save(Tenant Tenant, ConnectionConfiguration connectionConfiguration);

        bool Delete(EntityBase entityBase, ConnectionConfiguration connectionConfiguration);
    }
}
