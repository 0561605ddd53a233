/*
 * Each public method in this repository is one create, read, update or delete on CanvasSubAccount
 * rows, and each opens its own appContext from the passed connection configuration and disposes it
 * before returning. Every method builds a Logger entry up front and fills in the outcome. Writes
 * (Add, Save, Delete) send that entry to the injected ILogger on every path. Reads return straight
 * out of the using block on success, so only caught failures reach the logger, after which null is
 * returned. No context or tracked entity is shared between calls.
 */
using EntityModels;
using Providers.EF.Context;
using Providers.IRepositories;
using System;
using System.Collections.Generic;
using System.Linq;
using PagedList;

namespace Providers.EF.Repositories
{
    public class CanvasSubAccountRepositoryEF: IDisposable, ICanvasSubAccountRepository
    {
        /// <summary>
        /// The constructor overwrites this initial LoggerRepositoryEF with the logger it is given,
        /// so the injected instance is the one every method logs through.
        /// </summary>
        private readonly ILogger _ILogger = new LoggerRepositoryEF();
        public CanvasSubAccountRepositoryEF(ILogger ILogger)
        {
            _ILogger = ILogger;
        }

        /// <summary>
        /// Holds no context or other resource, because each method creates and disposes its own
        /// appContext.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Returns the new row's Id, or -1 if saving threw, so callers can test for a negative
        /// result.
        /// </summary>
        public long Add(CanvasSubAccount CanvasSubAccount, ConnectionConfiguration connectionConfiguration)
        {
            long _Id = -1;
            // The entry starts as Success/Info; the catch block switches it to DbError so one
            // entry is logged whatever the outcome.
            Logger _Logger = new Logger() { TenantId = CanvasSubAccount.TenantId, LoggerGroupId = (long)LoggerGroup.Success, LoggerTypeId = (long)LoggerType.Info, Action = "Add_CanvasSubAccount", Source = "CanvasSubAccountRepositoryEF", Status = (int)Status.Active, CreatedDate = DateTime.Now, ModifiedDate = DateTime.Now, CreatedBy = CanvasSubAccount.CreatedBy, ModifiedBy = CanvasSubAccount.ModifiedBy };
            try
            {
                using (var appDbContext = new appContext(connectionConfiguration))
                {
                    appDbContext.CanvasSubAccounts.Add(CanvasSubAccount);
                    appDbContext.SaveChanges();
                    // The Id is read back after SaveChanges, where EF fills in a store-generated
                    // key on the entity.
                    _Id = CanvasSubAccount.Id;
                    _Logger.Message = "CanvasSubAccount " + CanvasSubAccount.Id + " , record ID " + _Id + " added successfully.";
                }
            }
            catch (Exception exc)
            {
                // Each later assignment replaces the earlier one, so the logged text is the
                // innermost message up to two levels down. For example, an update exception
                // wrapping an update error that wraps a SQL error logs the SQL error's text.
                _Logger.Message = exc.Message;
                if (exc.InnerException != null)
                {
                    _Logger.Message = exc.InnerException.Message;
                }

                if (exc.InnerException != null && exc.InnerException.InnerException != null)
                {
                    _Logger.Message = exc.InnerException.InnerException.Message;
                }
                _Logger.LoggerGroupId = (long)LoggerGroup.DbError;
            }

            _ILogger.Log(_Logger, connectionConfiguration);
            return _Id;
        }

        /// <summary>
        /// Updates only TenantId, ModifiedBy, ModifiedDate and Status on the stored row, and
        /// returns true only if the row was found and saved. Any other property on the passed
        /// entity is ignored.
        /// </summary>
        public bool Save(CanvasSubAccount CanvasSubAccount, ConnectionConfiguration connectionConfiguration)
        {
            bool _Response = false;
            // The success message is set here up front, so only the not-found and exception paths
            // need to overwrite it.
            Logger _Logger = new Logger() { TenantId = CanvasSubAccount.TenantId, LoggerGroupId = (long)LoggerGroup.Success, Message = "CanvasSubAccount " + CanvasSubAccount.Id + " , record ID " + CanvasSubAccount.Id + " saved successfully.", LoggerTypeId = (long)LoggerType.Info, Action = "Save_CanvasSubAccount", Source = "CanvasSubAccountRepositoryEF", Status = (int)Status.Active, CreatedDate = DateTime.Now, ModifiedDate = DateTime.Now, CreatedBy = CanvasSubAccount.CreatedBy, ModifiedBy = CanvasSubAccount.ModifiedBy };
            try
            {
                using (var appDbContext = new appContext(connectionConfiguration))
                {
                    // The row is loaded into this context so that setting its properties is
                    // tracked and SaveChanges writes just the changed columns.
                    var item = appDbContext.CanvasSubAccounts.Where(c => c.Id == CanvasSubAccount.Id).FirstOrDefault();
                    if (item != null)
                    {
                        item.TenantId = CanvasSubAccount.TenantId;
                        item.ModifiedBy = CanvasSubAccount.ModifiedBy;
                        item.ModifiedDate = CanvasSubAccount.ModifiedDate;
                        item.Status = CanvasSubAccount.Status;
                        appDbContext.SaveChanges();
                        _Response = true;

                    }
                    else
                    {
                        // A missing row is logged as NotFound rather than DbError and still
                        // returns false.
                        _Logger.Message = "CanvasSubAccount record ID " + CanvasSubAccount.Id + " was not found for save.";
                        _Logger.LoggerGroupId = (long)LoggerGroup.NotFound;
                    }
                }
            }
            catch (Exception exc)
            {
                _Logger.Message = exc.Message;
                _Logger.LoggerGroupId = (long)LoggerGroup.DbError;
            }

            _ILogger.Log(_Logger, connectionConfiguration);
            return _Response;
        }

        /// <summary>
        /// Takes any EntityBase and uses only its Id, TenantId and audit fields. The matching row
        /// is removed from the table, not marked inactive through Status.
        /// </summary>
        public bool Delete(EntityBase entityBase, ConnectionConfiguration connectionConfiguration)
        {
            bool _Response = false;
            Logger _Logger = new Logger() { TenantId = entityBase.TenantId, LoggerGroupId = (long)LoggerGroup.Success, Message = "CanvasSubAccount record ID " + entityBase.Id + " deleted successfully.", LoggerTypeId = (long)LoggerType.Info, Action = "Delete_CanvasSubAccount", Source = "CanvasSubAccountRepositoryEF", Status = (int)Status.Active, CreatedDate = DateTime.Now, ModifiedDate = DateTime.Now, CreatedBy = entityBase.CreatedBy, ModifiedBy = entityBase.ModifiedBy };
            try
            {
                using (var appDbContext = new appContext(connectionConfiguration))
                {
                    var item = appDbContext.CanvasSubAccounts.Where(c => c.Id == entityBase.Id).FirstOrDefault();

                    if (item != null)
                    {
                        appDbContext.CanvasSubAccounts.Remove(item);
                        appDbContext.SaveChanges();
                        _Response = true;
                        // The two ids here are equal, because the row was matched on
                        // entityBase.Id.
                        _Logger.Message = "CanvasSubAccount " + item.Id + " , record ID " + entityBase.Id + " deleted successfully.";
                    }
                    else
                    {
                        _Logger.Message = "CanvasSubAccount record ID " + entityBase.Id + " was not found for delete.";
                        _Logger.LoggerGroupId = (long)LoggerGroup.NotFound;
                    }
                }
            }
            catch (Exception exc)
            {
                _Logger.Message = exc.Message;
                _Logger.LoggerGroupId = (long)LoggerGroup.DbError;
            }


            _ILogger.Log(_Logger, connectionConfiguration);
            return _Response;
        }

        /// <summary>
        /// Returns only rows for the tenant whose Status is Active, and returns an empty list when
        /// none match. Null is returned only after an exception, so callers must handle both.
        /// </summary>
        public List<CanvasSubAccount> GetCanvasSubAccounts(long TenantId, ConnectionConfiguration connectionConfiguration)
        {
            Logger _Logger = new Logger() { TenantId = TenantId, LoggerGroupId = (long)LoggerGroup.Success, Message = "GetCanvasSubAccounts Err", LoggerTypeId = (long)LoggerType.Info, Action = "Get_CanvasSubAccounts", Source = "CanvasSubAccountRepositoryEF", Status = (int)Status.Active, CreatedDate = DateTime.Now, ModifiedDate = DateTime.Now, CreatedBy = "1", ModifiedBy = "1" };
            try
            {
                using (var appDbContext = new appContext(connectionConfiguration))
                {
                    // ToList runs the query before the context is disposed; returning the
                    // unexecuted query would fail once the using block ends.
                    return appDbContext.CanvasSubAccounts.Where(s => s.TenantId == TenantId && s.Status == (int)Status.Active).ToList();
                }
            }
            catch (Exception exc)
            {
                _Logger.Message = exc.Message;
                _Logger.LoggerGroupId = (long)LoggerGroup.DbError;
            }
            _ILogger.Log(_Logger, connectionConfiguration);
            return null;
        }

        /// <summary>
        /// Returns the first active row for the tenant and department, or null. Null means either
        /// no match or a caught exception, and only the exception is logged.
        /// </summary>
        public CanvasSubAccount GetCanvasSubAccountsByDepartmentId(long TenantId, long DepartmentId, ConnectionConfiguration connectionConfiguration)
        {
            Logger _Logger = new Logger() { TenantId = TenantId, LoggerGroupId = (long)LoggerGroup.Success, Message = "GetCanvasSubAccounts Err", LoggerTypeId = (long)LoggerType.Info, Action = "Get_CanvasSubAccounts", Source = "CanvasSubAccountRepositoryEF", Status = (int)Status.Active, CreatedDate = DateTime.Now, ModifiedDate = DateTime.Now, CreatedBy = "1", ModifiedBy = "1" };
            try
            {
                using (var appDbContext = new appContext(connectionConfiguration))
                {
                    // FirstOrDefault runs without an OrderBy, so if several active rows share the
                    // department, which one comes back is not fixed by this query.
                    return appDbContext.CanvasSubAccounts.Where(s => s.Status == (int)Status.Active && s.escWorksDepartmentId == DepartmentId && s.TenantId == TenantId).FirstOrDefault();
                }
            }
            catch (Exception exc)
            {
                _Logger.Message = exc.Message;
                _Logger.LoggerGroupId = (long)LoggerGroup.DbError;
            }
            _ILogger.Log(_Logger, connectionConfiguration);
            return null;
        }

        /// <summary>
        /// Always returns only the first page, which holds at most 25 active rows for the tenant
        /// whose department id contains the keyword.
        /// </summary>
        public IEnumerable<CanvasSubAccount> Search(long TenantId, string keyword, ConnectionConfiguration connectionConfiguration)
        {
            // Like the other reads, this only logs when the query throws; a search with no hits
            // returns an empty page and writes no entry.
            Logger _Logger = new Logger() { TenantId = TenantId, LoggerGroupId = (long)LoggerGroup.Success, Message = "SearchCanvasSubAccounts Err", LoggerTypeId = (long)LoggerType.Info, Action = "Search_CanvasSubAccounts", Source = "CanvasSubAccountRepositoryEF", Status = (int)Status.Active, CreatedDate = DateTime.Now, ModifiedDate = DateTime.Now, CreatedBy = "1", ModifiedBy = "1" };
            try
            {
                using (var appDbContext = new appContext(connectionConfiguration))
                {
                    // The department id is matched as text, so keyword "20" matches department
                    // 1204 as well as 20. Ordering by Id gives the paging a stable order, and
                    // ToPagedList runs the query while the context is still open.
                    return appDbContext.CanvasSubAccounts.
                        Where(s => s.TenantId == TenantId && s.Status == (int)Status.Active && s.escWorksDepartmentId.ToString().Contains(keyword)).
                         OrderBy(s => s.Id).
                         ToPagedList(pageNumber: 1, pageSize: 25);
                }
            }
            catch (Exception exc)
            {
                _Logger.Message = exc.Message;
                _Logger.LoggerGroupId = (long)LoggerGroup.DbError;
            }
            _ILogger.Log(_Logger, connectionConfiguration);
            return null;
        }

        /// <summary>
        /// Looks up by primary key alone, with no tenant or Status filter, so inactive rows and
        /// rows of any tenant can be returned. The log entry uses tenant 1 because no tenant is
        /// passed in.
        /// </summary>
        public CanvasSubAccount FindCanvasSubAccount(long CanvasSubAccountId, ConnectionConfiguration connectionConfiguration)
        {
            Logger _Logger = new Logger() { TenantId = 1, LoggerGroupId = (long)LoggerGroup.Success, Message = "GetCanvasSubAccounts Err", LoggerTypeId = (long)LoggerType.Info, Action = "Find_CanvasSubAccount", Source = "CanvasSubAccountRepositoryEF", Status = (int)Status.Active, CreatedDate = DateTime.Now, ModifiedDate = DateTime.Now, CreatedBy = "1", ModifiedBy = "1" };
            try
            {
                using (var appDbContext = new appContext(connectionConfiguration))
                {
                    // Find first checks the context's tracked entities, but this context is new,
                    // so the lookup always goes to the database and returns null when no row has
                    // that key.
                    return appDbContext.CanvasSubAccounts.Find(CanvasSubAccountId);
                }
            }
            catch (Exception exc)
            {
                _Logger.Message = exc.Message;
                _Logger.LoggerGroupId = (long)LoggerGroup.DbError;
            }
            _ILogger.Log(_Logger, connectionConfiguration);
            return null;
        }
    }
}
