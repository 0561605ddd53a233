/*
 * Contract for writing Logger entries and reading them back per tenant, through a given
 * ConnectionConfiguration.
 */
using EntityModels;
using System.Collections.Generic;

namespace Providers.IRepositories
{
    public interface ILogger
    {
        List<Logger> GetLoggers(long TenantId, ConnectionConfiguration connectionConfiguration);

        bool Log(Logger Logger, ConnectionConfiguration connectionConfiguration);
    }
}
