/*
 * Stores, updates, deletes and queries CanvasUserAccessTokenConfiguration rows through the EF
 * authenticationContext, keeping a log entry for the work. Every method opens its own short-lived
 * context from the caller's ConnectionConfiguration, so no state carries over between calls apart
 * from the injected logger. Each method builds a Logger record before touching the database,
 * adjusts its message and group as the outcome becomes known, and hands it to _ILogger.Log.
 * Exceptions are caught and never rethrown: callers see -1, false or null instead. Add, Save and
 * Delete always write their log, while the read methods return from inside the using block and so
 * write one only when they fail.
 */
using Providers.EF.Context;
using Providers.IRepositories;
using EntityModels;
using PagedList;
using System;
using System.Collections.Generic;
using System.Linq;
using Utilities;


namespace Providers.EF.Repositories
{
    /// <summary>
    /// The CanvasUserAccessTokenConfiguration repository.
    /// </summary>
    public class CanvasUserAccessTokenConfigurationRepositoryEF : IDisposable, ICanvasUserAccessTokenConfigurationRepository
    {
        /// <summary>
        /// Default logger created by the field initializer; the constructor runs after it and
        /// replaces it with the logger passed in.
        /// </summary>
        private readonly ILogger _ILogger = new LoggerRepositoryEF();

        /// <summary>
        /// Every log entry from this repository goes through the logger given here, including the
        /// entries for failed queries.
        /// </summary>
        public CanvasUserAccessTokenConfigurationRepositoryEF(ILogger ILogger)
        {
            _ILogger = ILogger;
        }

        /// <summary>
        /// The repository keeps no context open between calls, since each method disposes its own
        /// authenticationContext at the end of its using block, so there is nothing further to
        /// release here.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Description: Add CanvasUserAccessTokenConfiguration.
        /// </summary>
        /// <param name="CanvasUserAccessTokenConfiguration">CanvasUserAccessTokenConfiguration.</param>
        /// <returns>Returns row id value.</returns>
        public long Add(CanvasUserAccessTokenConfiguration CanvasUserAccessTokenConfiguration, ConnectionConfiguration connectionConfiguration)
        {
            // Stays -1 when the insert throws, so callers can tell failure from a real row id.
            long value = -1;

            // Starts as a system-logging entry with no message; the try or catch below fills in
            // the message and, on failure, changes the group.
            Logger log = new Logger()
            {
                TenantId = CanvasUserAccessTokenConfiguration.TenantId,
                LoggerGroupId = (int)Constants.LOGGER_GROUPS.SYSTEMLOGGING,
                LoggerTypeId = (int)Constants.LoggerTypeId.DBActions,
                Action = Utilities.Constants.LOGGER_ACTION.Add_CanvasUserAccessTokenConfiguration.ToString(),
                Source = "CanvasUserAccessTokenConfigurationRepositoryEF",
                Status = (int)Constants.ACTIVE_INACTIVE_STATUS.ACTIVE,
                CreatedDate = DateTime.Now,
                ModifiedDate = DateTime.Now,
                CreatedBy = CanvasUserAccessTokenConfiguration.CreatedBy,
                ModifiedBy = CanvasUserAccessTokenConfiguration.ModifiedBy
            };

            try
            {
                // A new context per call means the entity is tracked only by this context and only
                // for this insert.
                using (var db = new authenticationContext(connectionConfiguration))
                {
                    db.CanvasUserAccessTokenConfigurations.Add(CanvasUserAccessTokenConfiguration);
                    db.SaveChanges();
                    // Read after SaveChanges, so it holds the key the context set on the entity
                    // during the insert rather than whatever the caller passed in.
                    value = CanvasUserAccessTokenConfiguration.Id;
                    // Both numbers in this message come from the same Id, so a new row 42 is
                    // logged as "CanvasUserAccessTokenConfiguration 42 , record ID 42 added
                    // successfully."
                    log.Message = "CanvasUserAccessTokenConfiguration " + CanvasUserAccessTokenConfiguration.Id.ToString() + " , record ID " + value.ToString() + " added successfully.";
                }
            }
            catch (Exception ex)
            {
                // Each of the following checks overwrites the message with a deeper one, so the
                // log ends up with the innermost message up to two levels down; for an exception
                // wrapping one that wraps a third, only the third one's message is kept.
                log.Message = ex.Message;
                if (ex.InnerException != null)
                {
                    log.Message = ex.InnerException.Message;
                }
                // The first condition guards the second, so a missing inner exception never
                // reaches the InnerException.InnerException access.
                if (ex.InnerException != null && ex.InnerException.InnerException != null)
                {
                    log.Message = ex.InnerException.InnerException.Message;
                }
                // Marks the entry as an error. Value still holds -1 because the assignment after
                // SaveChanges was never reached.
                log.LoggerGroupId = (int)Constants.LOGGER_GROUPS.APPLICATIONERROR;
            }

            // Runs on success and on failure alike, so every Add call writes exactly one log
            // entry.
            _ILogger.Log(log, connectionConfiguration);
            return value;
        }

        /// <summary>
        /// Description: Save CanvasUserAccessTokenConfiguration.
        /// </summary>
        /// <param name="CanvasUserAccessTokenConfiguration">CanvasUserAccessTokenConfiguration.</param>
        /// <returns>Returns true or false.</returns>
        public bool Save(CanvasUserAccessTokenConfiguration CanvasUserAccessTokenConfiguration, ConnectionConfiguration connectionConfiguration)
        {
            // Stays false when the row is missing or the update throws; it becomes true only after
            // SaveChanges returns.
            bool value = false;

            // The success message is set in advance and is overwritten only on the not-found and
            // exception paths.
            Logger log = new Logger()
            {
                TenantId = CanvasUserAccessTokenConfiguration.TenantId,
                LoggerGroupId = (int)Constants.LOGGER_GROUPS.SYSTEMLOGGING,
                Message = "CanvasUserAccessTokenConfiguration " + CanvasUserAccessTokenConfiguration.Id.ToString() + " , record ID " + CanvasUserAccessTokenConfiguration.Id.ToString() + " saved successfully.",
                LoggerTypeId = (int)Constants.LoggerTypeId.DBActions,
                Action = Utilities.Constants.LOGGER_ACTION.Save_CanvasUserAccessTokenConfiguration.ToString(),
                Source = "CanvasUserAccessTokenConfigurationRepositoryEF",
                Status = (int)Constants.ACTIVE_INACTIVE_STATUS.ACTIVE,
                CreatedDate = DateTime.Now,
                ModifiedDate = DateTime.Now,
                CreatedBy = CanvasUserAccessTokenConfiguration.CreatedBy,
                ModifiedBy = CanvasUserAccessTokenConfiguration.ModifiedBy
            };

            try
            {
                using (var db = new authenticationContext(connectionConfiguration))
                {
                    // Loads the stored row by key into this context so that the field assignments
                    // below are tracked and written by SaveChanges.
                    var record = db.CanvasUserAccessTokenConfigurations.Where(c => c.Id == CanvasUserAccessTokenConfiguration.Id).FirstOrDefault();

                    if (record != null)
                    {
                        // Only the listed fields are copied. Id, CreatedBy and CreatedDate on the
                        // stored row keep their existing values, and ModifiedDate comes from the
                        // caller instead of the clock.
                        record.TenantId = CanvasUserAccessTokenConfiguration.TenantId;
                        record.CanvasUserId = CanvasUserAccessTokenConfiguration.CanvasUserId;
                        record.telreLiaUserSid = CanvasUserAccessTokenConfiguration.telreLiaUserSid;
                        record.TenantSid = CanvasUserAccessTokenConfiguration.TenantSid;
                        record.TenantName = CanvasUserAccessTokenConfiguration.TenantName;
                        record.access_token = CanvasUserAccessTokenConfiguration.access_token;
                        record.refresh_token = CanvasUserAccessTokenConfiguration.refresh_token;
                        record.token_type = CanvasUserAccessTokenConfiguration.token_type;
                        record.expires_in = CanvasUserAccessTokenConfiguration.expires_in;
                        record.last_refresh_time = CanvasUserAccessTokenConfiguration.last_refresh_time;
                        record.expires_in_time = CanvasUserAccessTokenConfiguration.expires_in_time;
                        record.TenantId = CanvasUserAccessTokenConfiguration.TenantId;
                        record.ModifiedBy = CanvasUserAccessTokenConfiguration.ModifiedBy;
                        // Copying Status lets a Save change a row's status too; the read methods
                        // below return only rows whose Status equals ACTIVE.
                        record.ModifiedDate = CanvasUserAccessTokenConfiguration.ModifiedDate;
                        record.Status = CanvasUserAccessTokenConfiguration.Status;

                        db.SaveChanges();
                        value = true;
                    }
                    else
                    {
                        // A missing row is not treated as an exception: nothing is written, false
                        // is returned and the entry is filed under DATANOTFOUND.
                        log.Message = "CanvasUserAccessTokenConfiguration record ID " + CanvasUserAccessTokenConfiguration.Id.ToString() + " was not found for save.";
                        log.LoggerGroupId = (int)Constants.LOGGER_GROUPS.DATANOTFOUND;
                    }
                }
            }
            catch (Exception ex)
            {
                // Unlike Add, only the outer exception's message is recorded here.
                log.Message = ex.Message;
                log.LoggerGroupId = (int)Constants.LOGGER_GROUPS.APPLICATIONERROR;
            }

            // Always reached, so each Save writes one log entry whatever the outcome.
            _ILogger.Log(log, connectionConfiguration);
            return value;
        }

        /// <summary>
        /// Description: Delete CanvasUserAccessTokenConfiguration.
        /// </summary>
        /// <param name="entityBase">EntityBase.</param>
        /// <returns>Returns true or false.</returns>
        public bool Delete(EntityBase entityBase, ConnectionConfiguration connectionConfiguration)
        {
            // Becomes true only when a matching row was found and SaveChanges completed.
            bool value = false;

            // CreatedBy and ModifiedBy for the log come from the EntityBase the caller passed, not
            // from the stored row.
            Logger log = new Logger()
            {
                TenantId = entityBase.TenantId,
                LoggerGroupId = (int)Constants.LOGGER_GROUPS.SYSTEMLOGGING,
                Message = "CanvasUserAccessTokenConfiguration record ID " + entityBase.Id.ToString() + " deleted successfully.",
                LoggerTypeId = (int)Constants.LoggerTypeId.DBActions,
                Action = Utilities.Constants.LOGGER_ACTION.Delete_CanvasUserAccessTokenConfiguration.ToString(),
                Source = "CanvasUserAccessTokenConfigurationRepositoryEF",
                Status = (int)Constants.ACTIVE_INACTIVE_STATUS.ACTIVE,
                CreatedDate = DateTime.Now,
                ModifiedDate = DateTime.Now,
                CreatedBy = entityBase.CreatedBy,
                ModifiedBy = entityBase.ModifiedBy
            };

            try
            {
                using (var db = new authenticationContext(connectionConfiguration))
                {
                    // The row must be loaded into this context before Remove can mark it for
                    // deletion; only the key is matched, so TenantId on entityBase plays no part
                    // in choosing the row.
                    var record = db.CanvasUserAccessTokenConfigurations.Where(c => c.Id == entityBase.Id).FirstOrDefault();

                    if (record != null)
                    {
                        // This removes the row itself rather than changing its status, so it
                        // disappears from every query in this repository.
                        db.CanvasUserAccessTokenConfigurations.Remove(record);
                        db.SaveChanges();
                        value = true;
                        // record.Id and entityBase.Id are equal here because the row was matched
                        // on that key, so the message repeats the same number twice.
                        log.Message = "CanvasUserAccessTokenConfiguration " + record.Id.ToString() + " , record ID " + entityBase.Id.ToString() + " deleted successfully.";
                    }
                    else
                    {
                        log.Message = "CanvasUserAccessTokenConfiguration record ID " + entityBase.Id.ToString() + " was not found for delete.";
                        log.LoggerGroupId = (int)Constants.LOGGER_GROUPS.DATANOTFOUND;
                    }
                }
            }
            catch (Exception ex)
            {
                log.Message = ex.Message;
                log.LoggerGroupId = (int)Constants.LOGGER_GROUPS.APPLICATIONERROR;
            }

            // Always reached, so each Delete writes one log entry, whether under SYSTEMLOGGING,
            // DATANOTFOUND or APPLICATIONERROR.
            _ILogger.Log(log, connectionConfiguration);
            return value;
        }

        /// <summary>
        /// Description: Get CanvasUserAccessTokenConfiguration list.
        /// </summary>
        /// <returns>Returns CanvasUserAccessTokenConfiguration List.</returns>
        public List<CanvasUserAccessTokenConfiguration> GetCanvasUserAccessTokenConfigurations(long TenantId, ConnectionConfiguration connectionConfiguration)
        {
            // The "Err" message is set in advance because this entry is written only when the
            // query throws; a successful query returns before the logging call.
            Logger log = new Logger()
            {
                TenantId = TenantId,
                LoggerGroupId = (int)Constants.LOGGER_GROUPS.SYSTEMLOGGING,
                Message = "GetCanvasUserAccessTokenConfigurations Err",
                LoggerTypeId = (int)Constants.LoggerTypeId.DBActions,
                Action = Utilities.Constants.LOGGER_ACTION.Get_CanvasUserAccessTokenConfigurations.ToString(),
                Source = "CanvasUserAccessTokenConfigurationRepositoryEF",
                Status = (int)Constants.ACTIVE_INACTIVE_STATUS.ACTIVE,
                CreatedDate = DateTime.Now,
                ModifiedDate = DateTime.Now,
                CreatedBy = "1",
                ModifiedBy = "1"
            };

            try
            {
                using (var db = new authenticationContext(connectionConfiguration))
                {
                    // ToList materialises the rows before the context is disposed. Returning the
                    // bare query would fail once the using block ends. Only the tenant's rows
                    // are returned.
                    return db.CanvasUserAccessTokenConfigurations.Where(s => s.TenantId == TenantId && s.Status == (int)Constants.ACTIVE_INACTIVE_STATUS.ACTIVE).ToList();
                }
            }
            catch (Exception ex)
            {
                log.Message = ex.Message;
                log.LoggerGroupId = (int)Constants.LOGGER_GROUPS.APPLICATIONERROR;
            }

            // Reached only from the catch block. Callers get null on failure but an empty list
            // when the tenant simply has no active rows.
            _ILogger.Log(log, connectionConfiguration);
            return null;
        }

        /// <summary>
        /// Description: Get the latest CanvasUserAccessTokenConfiguration by telreLiaUserSid.
        /// </summary>
        /// <returns>Returns CanvasUserAccessTokenConfiguration.</returns>
        public CanvasUserAccessTokenConfiguration GetCanvasUserAccessTokenConfigurationsBytelreLiaUserSid(long TenantId, string telreLiaUserSid, ConnectionConfiguration connectionConfiguration)
        {
            // Written to the log only when the query below throws, with exception details
            // replacing the preset message.
            Logger log = new Logger()
            {
                TenantId = TenantId,
                LoggerGroupId = (int)Constants.LOGGER_GROUPS.SYSTEMLOGGING,
                Message = "GetCanvasUserAccessTokenConfigurations Err",
                LoggerTypeId = (int)Constants.LoggerTypeId.DBActions,
                Action = Utilities.Constants.LOGGER_ACTION.Get_CanvasUserAccessTokenConfigurations.ToString(),
                Source = "CanvasUserAccessTokenConfigurationRepositoryEF",
                Status = (int)Constants.ACTIVE_INACTIVE_STATUS.ACTIVE,
                CreatedDate = DateTime.Now,
                ModifiedDate = DateTime.Now,
                CreatedBy = "1",
                ModifiedBy = "1"
            };

            try
            {
                using (var db = new authenticationContext(connectionConfiguration))
                {
                    // Sorting by Id descending before FirstOrDefault returns the row with the
                    // highest Id among the tenant's active rows for this user. Returns null both when
                    // nothing matches and when the query throws.
                    return db.CanvasUserAccessTokenConfigurations.OrderByDescending(s => s.Id).FirstOrDefault(s => s.TenantId == TenantId && s.Status == (int)Constants.ACTIVE_INACTIVE_STATUS.ACTIVE && s.telreLiaUserSid == telreLiaUserSid);
                }
            }
            catch (Exception ex)
            {
                log.Message = ex.Message;
                log.LoggerGroupId = (int)Constants.LOGGER_GROUPS.APPLICATIONERROR;
            }

            // Reached only after an exception, so a user with no matching row returns null without
            // any log entry.
            _ILogger.Log(log, connectionConfiguration);
            return null;
        }

        /// <summary>
        /// Description: Get the latest CanvasUserAccessTokenConfiguration by customer id.
        /// </summary>
        /// <returns>Returns CanvasUserAccessTokenConfiguration.</returns>
        public CanvasUserAccessTokenConfiguration GetCanvasUserAccessTokenConfigurationsByCustomerId(long TenantId, ConnectionConfiguration connectionConfiguration)
        {
            // The method takes no customer argument, so the customer filter depends entirely on
            // the ConnectionConfiguration the caller supplies.
            Logger log = new Logger()
            {
                TenantId = TenantId,
                LoggerGroupId = (int)Constants.LOGGER_GROUPS.SYSTEMLOGGING,
                Message = "GetCanvasUserAccessTokenConfigurations Err",
                LoggerTypeId = (int)Constants.LoggerTypeId.DBActions,
                Action = Utilities.Constants.LOGGER_ACTION.Get_CanvasUserAccessTokenConfigurations.ToString(),
                Source = "CanvasUserAccessTokenConfigurationRepositoryEF",
                Status = (int)Constants.ACTIVE_INACTIVE_STATUS.ACTIVE,
                CreatedDate = DateTime.Now,
                ModifiedDate = DateTime.Now,
                CreatedBy = "1",
                ModifiedBy = "1"
            };

            try
            {
                using (var db = new authenticationContext(connectionConfiguration))
                {
                    // The customer is taken from connectionConfiguration.CustomerId and the rows
                    // from TenantId. For example, two active rows with Ids 7 and 12 for that customer
                    // yield row 12.
                    return db.CanvasUserAccessTokenConfigurations.OrderByDescending(s => s.Id).FirstOrDefault(s => s.TenantId == TenantId && s.Status == (int)Constants.ACTIVE_INACTIVE_STATUS.ACTIVE && s.CustomerId == connectionConfiguration.CustomerId);
                }
            }
            catch (Exception ex)
            {
                log.Message = ex.Message;
                log.LoggerGroupId = (int)Constants.LOGGER_GROUPS.APPLICATIONERROR;
            }

            _ILogger.Log(log, connectionConfiguration);
            return null;
        }

        /// <summary>
        /// Description: Search active CanvasUserAccessTokenConfigurations by access token keyword.
        /// </summary>
        /// <param name="connectionConfiguration"></param>
        /// <returns>Returns value</returns>
        public IEnumerable<CanvasUserAccessTokenConfiguration> Search(long TenantId, string keyword, ConnectionConfiguration connectionConfiguration)
        {
            // As in the other read methods, this entry is logged only if the search throws.
            Logger log = new Logger()
            {
                TenantId = TenantId,
                LoggerGroupId = (int)Constants.LOGGER_GROUPS.SYSTEMLOGGING,
                Message = "SearchCanvasUserAccessTokenConfigurations Err",
                LoggerTypeId = (int)Constants.LoggerTypeId.DBActions,
                Action = Utilities.Constants.LOGGER_ACTION.Search_CanvasUserAccessTokenConfigurations.ToString(),
                Source = "CanvasUserAccessTokenConfigurationRepositoryEF",
                Status = (int)Constants.ACTIVE_INACTIVE_STATUS.ACTIVE,
                CreatedDate = DateTime.Now,
                ModifiedDate = DateTime.Now,
                CreatedBy = "1",
                ModifiedBy = "1"
            };

            try
            {
                using (var db = new authenticationContext(connectionConfiguration))
                {
                    // Rows of the tenant whose Status is ACTIVE and whose access_token contains
                    // the keyword are sorted by ascending Id, and ToPagedList(1, 25) keeps only
                    // the first page. For example, 30 matches with Ids 1 to 30 return Ids 1 to 25.
                    // Paging runs the query before the context is disposed, so the result stays
                    // usable after return.
                    return db.CanvasUserAccessTokenConfigurations.Where(s => s.TenantId == TenantId && s.Status == (int)Constants.ACTIVE_INACTIVE_STATUS.ACTIVE && s.access_token.Contains(keyword)).OrderBy(s => s.Id).ToPagedList(1, 25);
                }
            }
            catch (Exception ex)
            {
                log.Message = ex.Message;
                log.LoggerGroupId = (int)Constants.LOGGER_GROUPS.APPLICATIONERROR;
            }

            _ILogger.Log(log, connectionConfiguration);
            return null;
        }

        /// <summary>
        /// Description: Find CanvasUserAccessTokenConfiguration by id.
        /// </summary>
        /// <param name="CanvasUserAccessTokenConfigurationId"></param>
        /// <param name="connectionConfiguration"></param>
        /// <returns>Returns value</returns>
        public CanvasUserAccessTokenConfiguration FindCanvasUserAccessTokenConfiguration(long CanvasUserAccessTokenConfigurationId, ConnectionConfiguration connectionConfiguration)
        {
            // The log TenantId is a fixed value here, since the method receives no tenant; the
            // preset message is reused from the list query and is replaced on failure.
            Logger log = new Logger()
            {
                TenantId = 1,
                LoggerGroupId = (int)Constants.LOGGER_GROUPS.SYSTEMLOGGING,
                Message = "GetCanvasUserAccessTokenConfigurations Err",
                LoggerTypeId = (int)Constants.LoggerTypeId.DBActions,
                Action = Utilities.Constants.LOGGER_ACTION.Find_CanvasUserAccessTokenConfiguration.ToString(),
                Source = "CanvasUserAccessTokenConfigurationRepositoryEF",
                Status = (int)Constants.ACTIVE_INACTIVE_STATUS.ACTIVE,
                CreatedDate = DateTime.Now,
                ModifiedDate = DateTime.Now,
                CreatedBy = "1",
                ModifiedBy = "1"
            };

            try
            {
                using (var db = new authenticationContext(connectionConfiguration))
                {
                    // Find looks up the primary key without a tenant or status filter, so inactive
                    // rows and rows of any tenant can be returned. It gives null when no row has
                    // that key. Because the context is new, the lookup always goes to the
                    // database.
                    return db.CanvasUserAccessTokenConfigurations.Find(CanvasUserAccessTokenConfigurationId);
                }
            }
            catch (Exception ex)
            {
                log.Message = ex.Message;
                log.LoggerGroupId = (int)Constants.LOGGER_GROUPS.APPLICATIONERROR;
            }

            // Reached only when Find throws; a key with no row returns null without logging.
            _ILogger.Log(log, connectionConfiguration);
            return null;
        }
    }
}
