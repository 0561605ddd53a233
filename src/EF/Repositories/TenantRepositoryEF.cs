/*
 * Adds, updates, removes and queries Tenant rows, opening and disposing a new appContext on every
 * call, and reports outcomes through the injected ILogger. Each method first builds a Logger
 * record with success values, then adjusts its message and group when a row is missing or the
 * database work throws. Add, Save and Delete always log once and return -1 or false on failure.
 * The read methods return straight out of the using block on success, so only their failures are
 * logged, after which they return null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EntityModels;
using PagedList;
using Providers.IRepositories;
using Providers.EF.Context;

namespace Providers.EF.Repositories
{
    public class TenantRepositoryEF : IDisposable, ITenantRepository
    {
        /// <summary>
        /// The LoggerRepositoryEF created here is replaced by the constructor argument, so the
        /// injected logger is the one every method writes to.
        /// </summary>
        private readonly ILogger _ILogger = new LoggerRepositoryEF();
        public TenantRepositoryEF(ILogger ILogger)
        {
            _ILogger = ILogger;
        }
        /// <summary>
        /// Nothing is held between calls, since each method owns and disposes its own context.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }
        
        /// <summary>
        /// Returns the new row's Id, or -1 if saving threw; the outcome is logged either way.
        /// </summary>
        public long Add(Tenant Tenant,ConnectionConfiguration connectionConfiguration)
        {
            // -1 is the failure sentinel; it survives when SaveChanges throws before Id is
            // assigned.
            long Id = -1;
            Logger logger = new Logger()
            {
                TenantId = -1,
                LoggerGroupId = (long)LoggerGroup.Successful,
                LoggerTypeId = (long)LoggerType.Informational,
                Action = "Add_Tenant",
                Source = "TenantRepositoryEF",
                Status = (int)EntityStatus.Active,
                CreatedDate = DateTime.Now,
                ModifiedDate = DateTime.Now,
                CreatedBy = Tenant.CreatedBy,
                ModifiedBy = Tenant.ModifiedBy
            };
            try
            {
                using (var context = new appContext(connectionConfiguration))
                {
                    context.Tenants.Add(Tenant);
                    context.SaveChanges();
                    // After SaveChanges, EF writes any store-generated key back into the tracked
                    // Tenant, so the caller's object now carries the database Id.
                    Id = Tenant.Id;
                    logger.Message = "Tenant " + Tenant.Id.ToString() + " , record ID " + Id.ToString() + " added successfully.";
                }
            }
            catch (Exception e)
            {
                // Keeps the deepest of up to three exception levels, because EF update errors
                // usually wrap the database error. For example, with an outer and an inner
                // exception but no third level, the inner message is logged.
                logger.Message = e.Message;
                if (e.InnerException != null)
                {
                    logger.Message = e.InnerException.Message;
                }
                if (e.InnerException != null && e.InnerException.InnerException != null)
                {
                    logger.Message = e.InnerException.InnerException.Message;
                }
                logger.LoggerGroupId = (long)LoggerGroup.Failure;
            }
            // Reached on both the success and the catch path, so each Add writes exactly one
            // entry, marked Successful or Failure.
            _ILogger.Log(logger, connectionConfiguration);
            return Id;
        }
        /// <summary>
        /// Returns true only when a row with this Id was found and saved.
        /// </summary>
        public bool Save(Tenant Tenant,ConnectionConfiguration connectionConfiguration)
        {
            bool Status = false;
            Logger logger = new Logger()
            {
                TenantId = -1,
                LoggerGroupId = (long)LoggerGroup.Successful,
                Message = "Tenant " + Tenant.Id.ToString() + " , record ID " + Tenant.Id.ToString() + " saved successfully.",
                LoggerTypeId = (long)LoggerType.Informational,
                Action = "Save_Tenant",
                Source = "TenantRepositoryEF",
                Status = (int)EntityStatus.Active,
                CreatedDate = DateTime.Now,
                ModifiedDate = DateTime.Now,
                CreatedBy = Tenant.CreatedBy,
                ModifiedBy = Tenant.ModifiedBy
            };
            try
            {
                using (var context = new appContext(connectionConfiguration))
                {
                    // Loads the row into this context so that SaveChanges detects the property
                    // changes made below.
                    var res = context.Tenants.Where(c => c.Id == Tenant.Id).FirstOrDefault();
                    if (res != null)
                    {
                        // Only ModifiedBy, ModifiedDate and Status are copied; any other change on
                        // the passed Tenant is not written.
                        res.ModifiedBy = Tenant.ModifiedBy;
                        res.ModifiedDate = Tenant.ModifiedDate;
                        res.Status = Tenant.Status;
                        context.SaveChanges();
                        Status = true;
                    }
                    else
                    {
                        // A missing row is logged as a Warning rather than a Failure, and the
                        // method returns false.
                        logger.Message = "Tenant record ID " + Tenant.Id.ToString() + " was not found for save.";
                        logger.LoggerGroupId = (long)LoggerGroup.Warning;
                    }
                }
            }
            catch (Exception e)
            {
                logger.Message = e.Message;
                logger.LoggerGroupId = (long)LoggerGroup.Failure;
            }
            _ILogger.Log(logger, connectionConfiguration);
            return Status;
        }
        /// <summary>
        /// Deletes by entityBase.Id only; the other EntityBase fields just fill the log entry.
        /// Returns false if the row is missing or the delete throws.
        /// </summary>
        public bool Delete(EntityBase entityBase,ConnectionConfiguration connectionConfiguration)
        {
            bool Status = false;
            Logger logger = new Logger()
            {
                TenantId = entityBase.TenantId,
                LoggerGroupId = (long)LoggerGroup.Successful,
                Message = "Tenant record ID " + entityBase.Id.ToString() + " deleted successfully.",
                LoggerTypeId = (long)LoggerType.Informational,
                Action = "Delete_Tenant",
                Source = "TenantRepositoryEF",
                Status = (int)EntityStatus.Active,
                CreatedDate = DateTime.Now,
                ModifiedDate = DateTime.Now,
                CreatedBy = entityBase.CreatedBy,
                ModifiedBy = entityBase.ModifiedBy
            };
            try
            {
                using (var context = new appContext(connectionConfiguration))
                {
                    var res = context.Tenants.Where(c => c.Id == entityBase.Id).FirstOrDefault();
                    if (res != null)
                    {
                        // Remove needs an entity tracked by this same context, which is why the
                        // row is looked up first.
                        context.Tenants.Remove(res);
                        context.SaveChanges();
                        Status = true;
                        logger.Message = "Tenant " + res.Id.ToString() + " , record ID " + entityBase.Id.ToString() + " deleted successfully.";
                    }
                    else
                    {
                        logger.Message = "Tenant record ID " + entityBase.Id.ToString() + " was not found for delete.";
                        logger.LoggerGroupId = (long)LoggerGroup.Warning;
                    }
                }
            }
            catch (Exception e)
            {
                logger.Message = e.Message;
                logger.LoggerGroupId = (long)LoggerGroup.Failure;
            }
            _ILogger.Log(logger, connectionConfiguration);
            return Status;
        }
        /// <summary>
        /// Returns every Active tenant, or null if the query throws.
        /// </summary>
        public List<Tenant> GetTenants(ConnectionConfiguration connectionConfiguration)
        {
            Logger logger = new Logger()
            {
                TenantId = -1,
                LoggerGroupId = (long)LoggerGroup.Successful,
                Message = "GetTenants Err",
                LoggerTypeId = (long)LoggerType.Informational,
                Action = "Get_Tenants",
                Source = "TenantRepositoryEF",
                Status = (int)EntityStatus.Active,
                CreatedDate = DateTime.Now,
                ModifiedDate = DateTime.Now,
                CreatedBy = "1",
                ModifiedBy = "1"
            };
            try
            {
                using (var context = new appContext(connectionConfiguration))
                {
                    // ToList runs the query before the using block disposes the context. Returning
                    // here skips the Log call, so the preset "GetTenants Err" entry is written
                    // only from the catch path, with the exception text in its message.
                    return context.Tenants.Where
                    (
                        s => s.Status == (int)EntityStatus.Active
                    ).ToList();
                }
            }
            catch (Exception e)
            {
                logger.Message = e.Message;
                logger.LoggerGroupId = (long)LoggerGroup.Failure;
            }
            _ILogger.Log(logger, connectionConfiguration);
            // A null result means a logged failure, unlike the empty list returned when no tenant
            // is Active.
            return default;
        }
        /// <summary>
        /// Returns the first Active tenant with this CustomerId; null means either no match or a
        /// failed query.
        /// </summary>
        public Tenant GetTenantsByCustomerId(string CustomerId, ConnectionConfiguration connectionConfiguration)
        {
            Logger logger = new Logger()
            {
                TenantId = -1,
                LoggerGroupId = (long)LoggerGroup.Successful,
                Message = "GetTenants Err",
                LoggerTypeId = (long)LoggerType.Informational,
                Action = "Get_Tenants",
                Source = "TenantRepositoryEF",
                Status = (int)EntityStatus.Active,
                CreatedDate = DateTime.Now,
                ModifiedDate = DateTime.Now,
                CreatedBy = "1",
                ModifiedBy = "1"
            };
            try
            {
                using (var context = new appContext(connectionConfiguration))
                {
                    return context.Tenants.Where
                    (
                        s => s.Status == (int)EntityStatus.Active
                        && s.CustomerId == CustomerId
                    ).FirstOrDefault();
                }
            }
            catch (Exception e)
            {
                logger.Message = e.Message;
                logger.LoggerGroupId = (long)LoggerGroup.Failure;
            }
            _ILogger.Log(logger, connectionConfiguration);
            return default;
        }
        public IEnumerable<Tenant> Search(string keyword, ConnectionConfiguration connectionConfiguration)
        {
            Logger logger = new Logger()
            {
                TenantId = -1,
                LoggerGroupId = (long)LoggerGroup.Successful,
                Message = "SearchTenants Err",
                LoggerTypeId = (long)LoggerType.Informational,
                Action = "Search_Tenants",
                Source = "TenantRepositoryEF",
                Status = (int)EntityStatus.Active,
                CreatedDate = DateTime.Now,
                ModifiedDate = DateTime.Now,
                CreatedBy = "1",
                ModifiedBy = "1"
            };
            try
            {
                using (var context = new appContext(connectionConfiguration))
                {
                    // Contains is translated to a SQL LIKE on Name. The OrderBy is required
                    // because ToPagedList skips rows and EF6 accepts Skip only on an ordered
                    // query. Only page 1, at most 25 rows, is returned, materialized before the
                    // context closes.
                    return context.Tenants.Where
                    (
                        s =>
                        s.Status == (int)EntityStatus.Active
                        && s.Name.Contains(keyword)
                    ).OrderBy(s => s.Id).ToPagedList(1, 25);
                }
            }
            catch (Exception e)
            {
                logger.Message = e.Message;
                logger.LoggerGroupId = (long)LoggerGroup.Failure;
            }
            _ILogger.Log(logger, connectionConfiguration);
            return default;
        }
        /// <summary>
        /// Looks up by primary key whatever the Status; null means not found or a failed lookup.
        /// </summary>
        public Tenant FindTenant(long Id, ConnectionConfiguration connectionConfiguration)
        {
            Logger logger = new Logger()
            {
                TenantId = 1,
                LoggerGroupId = (long)LoggerGroup.Successful,
                Message = "GetTenants Err",
                LoggerTypeId = (long)LoggerType.Informational,
                Action = "Find_Tenant",
                Source = "TenantRepositoryEF",
                Status = (int)EntityStatus.Active,
                CreatedDate = DateTime.Now,
                ModifiedDate = DateTime.Now,
                CreatedBy = "1",
                ModifiedBy = "1"
            };
            try
            {
                using (var context = new appContext(connectionConfiguration))
                {
                    // Find checks the context's local cache first, but this new context has
                    // nothing cached, so it goes to the database.
                    return context.Tenants.Find(Id);
                }
            }
            catch (Exception e)
            {
                logger.Message = e.Message;
                logger.LoggerGroupId = (long)LoggerGroup.Failure;
            }
            _ILogger.Log(logger, connectionConfiguration);
            return default;
        }
    }
}
