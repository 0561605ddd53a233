/*
 * Adds, updates, removes and queries CanvasUser rows, using a new userContext for each call and
 * reporting through the injected ILogger. A Logger record is prepared with success values and
 * changed when a row is missing or the database work throws. Add, Save and Delete log every
 * outcome and return -1 or false on failure. GetUsers, Search and the two Find methods return
 * directly on success, so only their failures are logged, after which they return null. Only
 * GetUsers and Search filter by tenant.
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
    public class UserRepositoryEF : IDisposable, IUserRepository
    {
        /// <summary>
        /// The constructor overwrites this default, so the supplied ILogger receives every entry.
        /// </summary>
        private readonly ILogger _ILogger = new LoggerRepositoryEF();
        public UserRepositoryEF(ILogger ILogger)
        {
            _ILogger = ILogger;
        }
        /// <summary>
        /// Nothing to release here; each method disposes its own context.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }
        
        /// <summary>
        /// Returns the new user's Id, or -1 if saving threw.
        /// </summary>
        public long Add(CanvasUser User, ConnectionConfiguration connectionConfiguration)
        {
            long Id = -1;
            Logger logger = new Logger()
            {
                TenantId = User.TenantId,
                LoggerGroupId = (long)LoggerGroup.Successful,
                LoggerTypeId = (long)LoggerType.Informational,
                Action = "Add_User",
                Source = "UserRepositoryEF",
                Status = (int)EntityStatus.Active,
                CreatedDate = DateTime.Now,
                ModifiedDate = DateTime.Now,
                CreatedBy = User.CreatedBy,
                ModifiedBy = User.ModifiedBy
            };
            try
            {
                using (var context = new userContext(connectionConfiguration))
                {
                    context.Users.Add(User);
                    context.SaveChanges();
                    // The Id comes from the same User object, into which SaveChanges writes any
                    // store-generated key.
                    Id = User.Id;
                    logger.Message = "User email:" + User.email + ",telreLiaUserSid:" + User.telreLiaUserSid + ",CanvasUsersId:" + User.CanvasUsersId.ToString() + " , db record ID " + Id.ToString() + " added successfully.";
                }
            }
            catch (Exception e)
            {
                // Logs the deepest of up to three exception messages. With outer, inner and
                // inner-inner exceptions present, only the third, usually the database error,
                // remains.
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
            // Runs on both paths, so every Add produces exactly one log entry.
            _ILogger.Log(logger, connectionConfiguration);
            return Id;
        }
        /// <summary>
        /// Returns true only when a user with this Id exists and the update is saved.
        /// </summary>
        public bool Save(CanvasUser User, ConnectionConfiguration connectionConfiguration)
        {
            bool Status = false;
            Logger logger = new Logger()
            {
                TenantId = User.TenantId,
                LoggerGroupId = (long)LoggerGroup.Successful,
                Message = "User " + User.telreLiaUserSid + " , record ID " + User.Id.ToString() + " saved successfully.",
                LoggerTypeId = (long)LoggerType.Informational,
                Action = "Save_User",
                Source = "UserRepositoryEF",
                Status = (int)EntityStatus.Active,
                CreatedDate = DateTime.Now,
                ModifiedDate = DateTime.Now,
                CreatedBy = User.CreatedBy,
                ModifiedBy = User.ModifiedBy
            };
            try
            {
                using (var context = new userContext(connectionConfiguration))
                {
                    // The row is loaded into this context so the assignments below are tracked and
                    // saved.
                    var res = context.Users.Where(c => c.Id == User.Id).FirstOrDefault();
                    if (res != null)
                    {
                        // TenantId is copied along with ModifiedBy, ModifiedDate and Status, so a
                        // save can move a user to another tenant. Other fields on the passed
                        // object are not written.
                        res.TenantId = User.TenantId;
                        res.ModifiedBy = User.ModifiedBy;
                        res.ModifiedDate = User.ModifiedDate;
                        res.Status = User.Status;
                        context.SaveChanges();
                        Status = true;
                    }
                    else
                    {
                        // A missing row is a Warning with a false result, not an exception.
                        logger.Message = "User record ID " + User.Id.ToString() + " was not found for save.";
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
        /// Deletes by entityBase.Id; returns false if the user is missing or the delete throws.
        /// </summary>
        public bool Delete(EntityBase entityBase,ConnectionConfiguration connectionConfiguration)
        {
            bool Status = false;
            Logger logger = new Logger()
            {
                TenantId = entityBase.TenantId,
                LoggerGroupId = (long)LoggerGroup.Successful,
                Message = "User record ID " + entityBase.Id.ToString() + " deleted successfully.",
                LoggerTypeId = (long)LoggerType.Informational,
                Action = "Delete_User",
                Source = "UserRepositoryEF",
                Status = (int)EntityStatus.Active,
                CreatedDate = DateTime.Now,
                ModifiedDate = DateTime.Now,
                CreatedBy = entityBase.CreatedBy,
                ModifiedBy = entityBase.ModifiedBy
            };
            try
            {
                using (var context = new userContext(connectionConfiguration))
                {
                    var res = context.Users.Where(c => c.Id == entityBase.Id).FirstOrDefault();
                    if (res != null)
                    {
                        context.Users.Remove(res);
                        context.SaveChanges();
                        Status = true;
                        // The removed entity is still in memory after SaveChanges, so its
                        // telreLiaUserSid can be used in the message.
                        logger.Message = "User " + res.telreLiaUserSid + " , record ID " + entityBase.Id.ToString() + " deleted successfully.";
                    }
                    else
                    {
                        logger.Message = "User record ID " + entityBase.Id.ToString() + " was not found for delete.";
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
        /// Returns the tenant's Active users. Returns null if the query throws.
        /// </summary>
        public List<CanvasUser> GetUsers(long TenantId, ConnectionConfiguration connectionConfiguration)
        {
            Logger logger = new Logger()
            {
                TenantId = TenantId,
                LoggerGroupId = (long)LoggerGroup.Successful,
                Message = "GetUsers Err",
                LoggerTypeId = (long)LoggerType.Informational,
                Action = "Get_Users",
                Source = "UserRepositoryEF",
                Status = (int)EntityStatus.Active,
                CreatedDate = DateTime.Now,
                ModifiedDate = DateTime.Now,
                CreatedBy = "1",
                ModifiedBy = "1"
            };
            try
            {
                using (var context = new userContext(connectionConfiguration))
                {
                    // ToList materializes the tenant's Active users before disposal, and returning
                    // here skips logging.
                    return context.Users.Where
                    (
                        s => s.TenantId == TenantId && s.Status == (int)EntityStatus.Active
                    ).ToList();
                }
            }
            catch (Exception e)
            {
                logger.Message = e.Message;
                logger.LoggerGroupId = (long)LoggerGroup.Failure;
            }
            _ILogger.Log(logger, connectionConfiguration);
            // Null is reached only after a logged failure, unlike the empty list returned for a
            // tenant with no Active users.
            return default;
        }
        /// <summary>
        /// Returns up to 25 Active users of one tenant whose telreLiaUserSid contains the keyword,
        /// ignoring case through ToLower on both sides. Only the first page is returned.
        /// </summary>
        public IEnumerable<CanvasUser> Search(long TenantId,string keyword, ConnectionConfiguration connectionConfiguration)
        {
            Logger logger = new Logger()
            {
                TenantId = TenantId,
                LoggerGroupId = (long)LoggerGroup.Successful,
                Message = "SearchUsers Err",
                LoggerTypeId = (long)LoggerType.Informational,
                Action = "Search_Users",
                Source = "UserRepositoryEF",
                Status = (int)EntityStatus.Active,
                CreatedDate = DateTime.Now,
                ModifiedDate = DateTime.Now,
                CreatedBy = "1",
                ModifiedBy = "1"
            };
            try
            {
                using (var context = new userContext(connectionConfiguration))
                {
                    // ToLower on both sides becomes SQL LOWER, so matching ignores case whatever
                    // the column collation. The OrderBy on telreLiaUserSid is needed because
                    // ToPagedList relies on Skip, which EF6 allows only on ordered queries.
                    return context.Users.Where
                    (
                        s => 
                        s.TenantId == TenantId
                        &&s.Status==(int)EntityStatus.Active
                        && s.telreLiaUserSid.ToLower().Contains(keyword.ToLower())
                    ).OrderBy(s=>s.telreLiaUserSid).ToPagedList(1, 25);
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
        /// Primary-key lookup with no tenant or Status filter; the log entry is tagged with
        /// TenantId 1.
        /// </summary>
        public CanvasUser FindUser(long UserId, ConnectionConfiguration connectionConfiguration)
        {
            Logger logger = new Logger()
            {
                TenantId = 1,
                LoggerGroupId = (long)LoggerGroup.Successful,
                Message = "GetUsers Err",
                LoggerTypeId = (long)LoggerType.Informational,
                Action = "Find_User",
                Source = "UserRepositoryEF",
                Status = (int)EntityStatus.Active,
                CreatedDate = DateTime.Now,
                ModifiedDate = DateTime.Now,
                CreatedBy = "1",
                ModifiedBy = "1"
            };
            try
            {
                using (var context = new userContext(connectionConfiguration))
                {
                    // The new context has nothing cached, so Find queries the database.
                    return context.Users.Find(UserId);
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
        /// Exact match on telreLiaUserSid across all tenants and statuses. The first row the database
        /// returns wins if there are duplicates, and null means not found or a failed lookup.
        /// </summary>
        public CanvasUser FindUserBytelreLiaUserSid(string telreLiaUserSid, ConnectionConfiguration connectionConfiguration)
        {
            Logger logger = new Logger()
            {
                TenantId = 1,
                LoggerGroupId = (long)LoggerGroup.Successful,
                Message = "GetUsers Err",
                LoggerTypeId = (long)LoggerType.Informational,
                Action = "Find_User",
                Source = "UserRepositoryEF",
                Status = (int)EntityStatus.Active,
                CreatedDate = DateTime.Now,
                ModifiedDate = DateTime.Now,
                CreatedBy = "1",
                ModifiedBy = "1"
            };
            try
            {
                using (var context = new userContext(connectionConfiguration))
                {
                    // The equality runs in SQL, so whether case matters depends on the column's
                    // collation.
                    return context.Users.Where(s => s.telreLiaUserSid == telreLiaUserSid).FirstOrDefault();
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
