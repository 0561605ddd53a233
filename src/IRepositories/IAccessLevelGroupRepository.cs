/*
 * Contract for CanvasOAuth2Configuration records listed per tenant; unlike the sibling repository
 * contracts, no member takes a ConnectionConfiguration.
 */
using EntityModels;
using System.Collections.Generic;

namespace Providers.IRepositories
{
    public interface IAccessLevelGroupRepository
    {
        List<CanvasOAuth2Configuration> GetCanvasOAuth2Configurations(long TenantId);

        long Add(CanvasOAuth2Configuration AccessLevelGroup);

        bool Save(CanvasOAuth2Configuration AccessLevelGroup);

        bool Delete(EntityBase entityBase);
    }
}
