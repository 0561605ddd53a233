/*
 * Writes Logger entries through loggerContext and reads them back by tenant, opening and disposing
 * a new context on each call. CanvasEnrollmentRepositoryEF uses Log as its ILogger for every entry
 * it records.
 */
using EntityModels;
using Providers.EF.Context;
using Providers.IRepositories;
using System;
using System.Collections.Generic;
using System.Linq;
using Utilities;


namespace Providers.EF.Repositories
{
    public class LoggerRepositoryEF : IDisposable, ILogger
    {
        public LoggerRepositoryEF()
        {
              
        }
        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }


        public bool Log(Logger Logger, ConnectionConfiguration connectionConfiguration)
        {            
                // There is no try here, so a failure to store the entry throws to the caller. The
                // return value is therefore true whenever the method returns at all.
                using (var db = new loggerContext(connectionConfiguration))
                {
                            db.Loggers.Add(Logger);
                            db.SaveChanges();                            
                }
           
            return true;
        }

        public List<Logger> GetLoggers(long TenantId, ConnectionConfiguration connectionConfiguration)
        {
                // ToList runs the query before the context is disposed, so the list stays usable
                // after this call.
                using (var db = new loggerContext(connectionConfiguration))
                {
                    // Returns the tenant's entries with status 1.
                    return db.Loggers.Where(s => s.TenantId == TenantId && s.Status == (int)EntityStatus.Active).ToList();
                }
        }
    }
}
