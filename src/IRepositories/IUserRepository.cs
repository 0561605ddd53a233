/*
 * Contract for CanvasUser storage, listed and searched per tenant, with each call naming its
 * ConnectionConfiguration.
 */
using EntityModels;
using System.Collections.Generic;

namespace Providers.IRepositories
{
    public interface IUserRepository
    {
        List<CanvasUser> GetUsers(long TenantId, ConnectionConfiguration connectionConfiguration);

        /// <summary>
        /// FindUser and FindUserBytelreLiaUserSid take no tenant id and select by user id or
        /// telreLiaUserSid alone.
        /// </summary>
        CanvasUser FindUser(long UserId, ConnectionConfiguration connectionConfiguration);

        CanvasUser FindUserBytelreLiaUserSid(string telreLiaUserSid, ConnectionConfiguration connectionConfiguration);

        IEnumerable<CanvasUser> Search(long TenantId, string keyword, ConnectionConfiguration connectionConfiguration);

        /// <summary>
        /// Add returns a long; Save and Delete report with a bool.
        /// </summary>
        long Add(CanvasUser User, ConnectionConfiguration connectionConfiguration);

        bool Save(CanvasUser User, ConnectionConfiguration connectionConfiguration);

        bool Delete(EntityBase entityBase, ConnectionConfiguration connectionConfiguration);
    }
}
