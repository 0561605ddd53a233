/*
 * Stores, updates, deletes and reads Canvas OAuth2 configuration rows through an Entity Framework
 * context that each method creates from the passed ConnectionConfiguration and disposes before
 * returning. Each method builds a Logger entry marked Success before doing any work. A not-found
 * case or a caught exception rewrites that entry's message and group, and the entry is then handed
 * to the injected ILogger. Errors are not rethrown: callers get -1, false or null instead. Add,
 * Save and Delete log their outcome after the try block, while the read methods return from inside
 * it and reach the log call only after an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using EntityModels;
using PagedList;
using Providers.EF.Context;
using Providers.IRepositories;

namespace Providers.EF.Repositories
{
    public class CanvasOAuth2ConfigurationRepositoryEF : IDisposable, ICanvasOAuth2ConfigurationRepository
    {
        #region INITIALIZE REPOSITORIES

        /// <summary>
        /// The field initializer runs before the constructor body, which replaces this instance
        /// with the injected logger, so every Log call in the methods goes to the constructor
        /// argument.
        /// </summary>
        private readonly ILogger _ILogger = new LoggerRepositoryEF();

        #endregion

        #region CONSTRUCTORS

        public CanvasOAuth2ConfigurationRepositoryEF(ILogger ILogger)
        {
            _ILogger = ILogger;
        }

        #endregion

        #region DISPOSE

        /// <summary>
        /// Each context is created and disposed inside a using block per call, so nothing is held
        /// between calls; this only suppresses finalization.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }

        #endregion

        #region PUBLIC METHODS

        /// <summary>
        /// Inserts the entity and returns its Id as read back after SaveChanges, where Entity
        /// Framework writes a store-generated key onto the tracked object; returns -1 when the
        /// insert throws.
        /// </summary>
        public long Add(CanvasOAuth2Configuration CanvasOAuth2Configuration, ConnectionConfiguration connectionConfiguration)
        {
            // Stays -1 if Add or SaveChanges throws, so -1 signals failure to the caller.
            long id = -1;

            // The created and modified dates both use local DateTime.Now, and the audit user
            // fields are copied from the entity being added.
            Logger Logger = new Logger() { TenantId = CanvasOAuth2Configuration.TenantId, LoggerGroupId = (long)LoggerGroup.Success, LoggerTypeId = (long)LoggerType.Informational, Action = "Add_CanvasOAuth2Configuration", Source = "CanvasOAuth2ConfigurationRepositoryEF", Status = (int)EntityStatus.Active, CreatedDate = System.DateTime.Now, ModifiedDate = System.DateTime.Now, CreatedBy = CanvasOAuth2Configuration.CreatedBy, ModifiedBy = CanvasOAuth2Configuration.ModifiedBy };

            try{
                using (var context = new authenticationContext(connectionConfiguration))
                {
                    context.CanvasOAuth2Configurations.Add(CanvasOAuth2Configuration);
                    context.SaveChanges();

                    id = CanvasOAuth2Configuration.Id;                        
                    Logger.Message = @"CanvasOAuth2Configuration " + CanvasOAuth2Configuration.Id + " , record ID " + id + " added successfully.";
                }
            }
            catch (Exception ex)
            {
                // Keeps the deepest message down to two inner levels. For example, an exception
                // wrapping one that wraps a database error logs the database error's text, while
                // any deeper levels are ignored.
                Logger.Message = ex.Message;
                if (ex.InnerException != null)
                { 
                    Logger.Message = ex.InnerException.Message;
                }
                if (ex.InnerException != null && ex.InnerException.InnerException != null)
                {
                    Logger.Message = ex.InnerException.InnerException.Message;   
                }

                // Only the group changes to Failure; LoggerTypeId stays Informational.
                Logger.LoggerGroupId = (long)LoggerGroup.Failure;

            }

            // Runs after the context is disposed, so the log write does not share the insert's
            // context.
            _ILogger.Log(Logger, connectionConfiguration);

            return id;
        }

        /// <summary>
        /// Updates an existing row by Id, copying only TenantId, ModifiedBy, ModifiedDate and
        /// Status; other properties of the argument are not written. Returns true only when the row
        /// was found and saved.
        /// </summary>
        public bool Save(CanvasOAuth2Configuration CanvasOAuth2Configuration, ConnectionConfiguration connectionConfiguration)
        {
            bool success = false;

            // The success message is set up front and is replaced only on the not-found and
            // exception paths.
            Logger Logger = new Logger() { TenantId = CanvasOAuth2Configuration.TenantId, LoggerGroupId = (long)LoggerGroup.Success, Message = @"CanvasOAuth2Configuration " + CanvasOAuth2Configuration.Id + " , record ID " + CanvasOAuth2Configuration.Id + " saved successfully.", LoggerTypeId = (long)LoggerType.Informational, Action = "Save_CanvasOAuth2Configuration", Source = "CanvasOAuth2ConfigurationRepositoryEF", Status = (int)EntityStatus.Active, CreatedDate = System.DateTime.Now, ModifiedDate = System.DateTime.Now, CreatedBy = CanvasOAuth2Configuration.CreatedBy, ModifiedBy = CanvasOAuth2Configuration.ModifiedBy };

            try{
                using (var context = new authenticationContext(connectionConfiguration))
                {                
                    // The row is loaded into this context so that change tracking sees the
                    // assignments below and SaveChanges emits an update for them.
                    CanvasOAuth2Configuration cs = context.CanvasOAuth2Configurations.Where(c => c.Id == CanvasOAuth2Configuration.Id).FirstOrDefault();
                    if (cs != null)
                    {
                        cs.TenantId = CanvasOAuth2Configuration.TenantId;
                        cs.ModifiedBy = CanvasOAuth2Configuration.ModifiedBy;
                        cs.ModifiedDate = CanvasOAuth2Configuration.ModifiedDate;
                        cs.Status = CanvasOAuth2Configuration.Status;
                        context.SaveChanges();

                        success = true;
                    }
                    else
                    {
                        Logger.Message = @"CanvasOAuth2Configuration record ID " + CanvasOAuth2Configuration.Id + " was not found for save.";
                        // success stays false, so a missing row and a failed save both return
                        // false; only the logged group tells them apart.
                        Logger.LoggerGroupId = (long)LoggerGroup.NotFound;
                    }
                }
            }
            catch (Exception ex)
            {
                // Unlike Add, only the outer exception's message is logged here, so a wrapped
                // database error may show just a generic wrapper message.
                Logger.Message = ex.Message;
                Logger.LoggerGroupId = (long)LoggerGroup.Failure;
            }

            _ILogger.Log(Logger, connectionConfiguration);

            bool result = success;
            return result;
        }

        /// <summary>
        /// Removes the row outright rather than setting its Status. Any EntityBase works as the key
        /// holder, since only its Id, TenantId and audit fields are read.
        /// </summary>
        public bool Delete(EntityBase entityBase, ConnectionConfiguration connectionConfiguration)
        {
            bool success = false;

            Logger Logger = new Logger() { TenantId = entityBase.TenantId, LoggerGroupId = (long)LoggerGroup.Success, Message = @"CanvasOAuth2Configuration record ID " + entityBase.Id + " deleted successfully.", LoggerTypeId = (long)LoggerType.Informational, Action = "Delete_CanvasOAuth2Configuration", Source = "CanvasOAuth2ConfigurationRepositoryEF", Status = (int)EntityStatus.Active, CreatedDate = System.DateTime.Now, ModifiedDate = System.DateTime.Now, CreatedBy = entityBase.CreatedBy, ModifiedBy = entityBase.ModifiedBy };

            try{
                using (var context = new authenticationContext(connectionConfiguration))
                {
                    // Matches on Id alone; the TenantId of entityBase is used only for the log
                    // entry.
                    CanvasOAuth2Configuration CanvasOAuth2Configuration = context.CanvasOAuth2Configurations.Where(c => c.Id == entityBase.Id).FirstOrDefault();
                    if (CanvasOAuth2Configuration != null)
                    {
                        context.CanvasOAuth2Configurations.Remove(CanvasOAuth2Configuration);
                        context.SaveChanges();
                        success = true;

                        // Both numbers in this message are the same value, because the row was
                        // matched on that Id.
                        Logger.Message = @"CanvasOAuth2Configuration " + CanvasOAuth2Configuration.Id + " , record ID " + entityBase.Id + " deleted successfully.";
                    }
                    else
                    {
                        Logger.Message = @"CanvasOAuth2Configuration record ID " + entityBase.Id + " was not found for delete.";
                        Logger.LoggerGroupId = (long)LoggerGroup.NotFound;

                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Message = ex.Message;
                Logger.LoggerGroupId = (long)LoggerGroup.Failure;
            }

            _ILogger.Log(Logger, connectionConfiguration);

            bool result = success;
            return result;
        }
        /// <summary>
        /// Returns an empty list when the tenant has no active rows and null when the query throws.
        /// </summary>
        public List<CanvasOAuth2Configuration> GetCanvasOAuth2Configurations(long TenantId, ConnectionConfiguration connectionConfiguration)
        {
            Logger Logger = new Logger() { TenantId = TenantId, LoggerGroupId = (long)LoggerGroup.Success, Message = @"GetCanvasOAuth2Configurations Err", LoggerTypeId = (long)LoggerType.Informational, Action = "Get_CanvasOAuth2Configurations", Source = "CanvasOAuth2ConfigurationRepositoryEF", Status = (int)EntityStatus.Active, CreatedDate = System.DateTime.Now, ModifiedDate = System.DateTime.Now, CreatedBy = "1", ModifiedBy = "1" };

            try{
                using (var context = new authenticationContext(connectionConfiguration))
                {
                    // This returns from inside the try, so the log call below runs only after an
                    // exception. Successful reads are never logged. Only the tenant's rows with Status 1
                    // are included.
                    return context.CanvasOAuth2Configurations.Where(s => s.TenantId == TenantId && s.Status == (int)EntityStatus.Active).ToList<CanvasOAuth2Configuration>();
                }
            }
            catch (Exception ex)
            {
                Logger.Message = ex.Message;
                Logger.LoggerGroupId = (long)LoggerGroup.Failure;
            }

            _ILogger.Log(Logger, connectionConfiguration);

            return null;
        }

        /// <summary>
        /// Matches customer_id by equality; with several active matches and no ordering, which row
        /// comes back is not fixed by this query.
        /// </summary>
        public CanvasOAuth2Configuration GetCanvasOAuth2ConfigurationsByCustomerId(long TenantId, string CustomerId, ConnectionConfiguration connectionConfiguration)
        {
            Logger Logger = new Logger() { TenantId = TenantId, LoggerGroupId = (long)LoggerGroup.Success, Message = @"GetCanvasOAuth2Configurations Err", LoggerTypeId = (long)LoggerType.Informational, Action = "Get_CanvasOAuth2Configurations", Source = "CanvasOAuth2ConfigurationRepositoryEF", Status = (int)EntityStatus.Active, CreatedDate = System.DateTime.Now, ModifiedDate = System.DateTime.Now, CreatedBy = "1", ModifiedBy = "1" };

            try{
                using (var context = new authenticationContext(connectionConfiguration))
                {
                    // This returns the tenant's first active row for the customer, or null if none matches.
                    // Null is also returned after an exception, so callers cannot tell a miss from
                    // an error.
                    return context.CanvasOAuth2Configurations.Where(s => s.TenantId == TenantId && s.Status == (int)EntityStatus.Active && s.customer_id == CustomerId).FirstOrDefault();
                }
            }
            catch (Exception ex)
            {
                Logger.Message = ex.Message;
                Logger.LoggerGroupId = (long)LoggerGroup.Failure;
            }

            _ILogger.Log(Logger, connectionConfiguration);

            return null;
        }

        /// <summary>
        /// Returns only the first page of up to 25 active rows of the tenant whose sub_domain
        /// contains the keyword, ordered by Id. For example, with 60 matches, the 25 lowest Ids
        /// come back.
        /// </summary>
        public IEnumerable<CanvasOAuth2Configuration> Search(long TenantId, string keyword, ConnectionConfiguration connectionConfiguration)
        {
            Logger Logger = new Logger() { TenantId = TenantId, LoggerGroupId = (long)LoggerGroup.Success, Message = @"SearchCanvasOAuth2Configurations Err", LoggerTypeId = (long)LoggerType.Informational, Action = "Search_CanvasOAuth2Configurations", Source = "CanvasOAuth2ConfigurationRepositoryEF", Status = (int)EntityStatus.Active, CreatedDate = System.DateTime.Now, ModifiedDate = System.DateTime.Now, CreatedBy = "1", ModifiedBy = "1" };

            try{
                using (var context = new authenticationContext(connectionConfiguration))
                {
                    // ToPagedList runs its count and page queries here, inside the using block, so
                    // the returned page is already materialized before the context is disposed.
                    return (from s in context.CanvasOAuth2Configurations where s.TenantId == TenantId && s.Status == (int)EntityStatus.Active && s.sub_domain.Contains(keyword) orderby s.Id select s).ToPagedList(1, 25);
                }
            }
            catch (Exception ex)
            {
                Logger.Message = ex.Message;
                Logger.LoggerGroupId = (long)LoggerGroup.Failure;
            }

            _ILogger.Log(Logger, connectionConfiguration);

            return null;
        }

        /// <summary>
        /// Looks up by primary key with no tenant or status filter, so inactive rows and rows of
        /// any tenant are returned. Returns null when no row has that key or when the lookup
        /// throws.
        /// </summary>
        public CanvasOAuth2Configuration FindCanvasOAuth2Configuration(long CanvasOAuth2ConfigurationId, ConnectionConfiguration connectionConfiguration)
        {
            // This tenant value is used only to tag the log entry and plays no part in the lookup.
            long TenantId = 1;
            Logger Logger = new Logger() { TenantId = TenantId, LoggerGroupId = (long)LoggerGroup.Success, Message = @"GetCanvasOAuth2Configurations Err", LoggerTypeId = (long)LoggerType.Informational, Action = "Find_CanvasOAuth2Configuration", Source = "CanvasOAuth2ConfigurationRepositoryEF", Status = (int)EntityStatus.Active, CreatedDate = System.DateTime.Now, ModifiedDate = System.DateTime.Now, CreatedBy = "1", ModifiedBy = "1" };

            try{
                using (var context = new authenticationContext(connectionConfiguration))
                {
                    // Find checks the context's local cache before querying; since the context is
                    // new, this always reaches the database.
                    return context.CanvasOAuth2Configurations.Find(CanvasOAuth2ConfigurationId);
                }
            }
            catch (Exception ex)
            {
                Logger.Message = ex.Message;
                Logger.LoggerGroupId = (long)LoggerGroup.Failure;
            }

            _ILogger.Log(Logger, connectionConfiguration);

            // This path is reached only after an exception, because a successful lookup returns
            // inside the using block.
            return null;
        }
        #endregion
    }
}
