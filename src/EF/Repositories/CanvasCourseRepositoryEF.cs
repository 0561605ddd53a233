/*
 * Repository for CanvasCourse rows over an Entity Framework context, with add, update, delete,
 * active-only lookups, a paged keyword search and a primary-key find. Each method builds its own
 * appContext from the passed ConnectionConfiguration and disposes it before returning, so no
 * context outlives a call. Each method also prepares a Logger entry first and then changes its
 * message and group as the outcome becomes known. The write methods log every call through the
 * injected ILogger. The read methods log only when an exception is caught. Save also pushes the
 * course's final-grade cut-off date to the enrollment repository after the course row is saved.
 */
using Providers.EF.Context;
using Providers.IRepositories;
using EntityModels;
using System;
using System.Collections.Generic;
using System.Linq;
using PagedList;

namespace Providers.EF.Repositories
{
    /// <summary>
    /// Exceptions are caught inside each method rather than rethrown, so callers learn of failure
    /// only through the return value: -1 for Add, false for Save and Delete, and null for the
    /// readers.
    /// </summary>
    public class CanvasCourseRepositoryEF : IDisposable, ICanvasCourseRepository
    {
        /// <summary>
        /// The only constructor assigns the injected logger here, so the LoggerRepositoryEF built
        /// by this initializer is always replaced before any method runs.
        /// </summary>
        private readonly ILogger _ILogger = new LoggerRepositoryEF();
        /// <summary>
        /// Each repository instance gets its own enrollment repository, which logs through the
        /// shared static _EnrollmentLogger rather than the logger passed to the constructor.
        /// </summary>
        private readonly ICanvasEnrollmentRepository canvasEnrollmentRepository = new CanvasEnrollmentRepositoryEF(_EnrollmentLogger);
        public CanvasCourseRepositoryEF(ILogger ILogger)
        {
            _ILogger = ILogger;
        }
        /// <summary>
        /// The class holds no context or other disposable between calls, so Dispose has nothing to
        /// release beyond suppressing finalization.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }
        public long Add(CanvasCourse CanvasCourse, ConnectionConfiguration connectionConfiguration)
        {
            // Stays -1 unless SaveChanges completes, so -1 signals failure to the caller.
            long result = -1;
            Logger Logger = new Logger()
            {
                TenantId = CanvasCourse.TenantId,
                LoggerGroupId = (long)LoggerGroups.TransactionLog,
                LoggerTypeId = (long)LoggerTypes.Application,
                Action = "Add_CanvasCourse",
                Source = "CanvasCourseRepositoryEF",
                Status = (int)EntityStatus.Active,
                CreatedDate = DateTime.Now,
                ModifiedDate = DateTime.Now,
                CreatedBy = CanvasCourse.CreatedBy,
                ModifiedBy = CanvasCourse.ModifiedBy
            };
            try
            {
                using (var db = new appContext(connectionConfiguration))
                {
                    db.CanvasCourses.Add(CanvasCourse);
                    db.SaveChanges();
                    // Id is read after SaveChanges so that a key generated by the store on insert
                    // is the value returned.
                    result = CanvasCourse.Id;
                    Logger.Message = "CanvasCourse " + CanvasCourse.Id + " , record ID " + result.ToString() + " added successfully.";
                }
            }
            catch (Exception ex)
            {
                Logger.Message = ex.Message;
                // These checks replace the message rather than append to it, so the deepest of up
                // to two inner exceptions wins. For example, if an outer exception wraps one inner
                // exception, which wraps a second, only the second one's message is logged. Any
                // levels deeper than that are ignored.
                if (ex.InnerException != null)
                {
                    Logger.Message = ex.InnerException.Message;
                }
                if (ex.InnerException != null && ex.InnerException.InnerException != null)
                {
                    Logger.Message = ex.InnerException.InnerException.Message;
                }
                Logger.LoggerGroupId = (long)LoggerGroups.ErrorLog;
            }
            // Runs on both the success and failure paths, so every Add call writes exactly one log
            // entry.
            _ILogger.Log(Logger, connectionConfiguration);
            return result;
        }
        public bool Save(CanvasCourse CanvasCourse, ConnectionConfiguration connectionConfiguration)
        {
            bool result = false;
            Logger Logger = new Logger()
            {
                TenantId = CanvasCourse.TenantId,
                LoggerGroupId = (long)LoggerGroups.TransactionLog,
                Message = "CanvasCourse " + CanvasCourse.Id + " , record ID " + CanvasCourse.Id + " saved successfully.",
                LoggerTypeId = (long)LoggerTypes.Application,
                Action = "Save_CanvasCourse",
                Source = "CanvasCourseRepositoryEF",
                Status = (int)EntityStatus.Active,
                CreatedDate = DateTime.Now,
                ModifiedDate = DateTime.Now,
                CreatedBy = CanvasCourse.CreatedBy,
                ModifiedBy = CanvasCourse.ModifiedBy
            };
            try
            {
                using (var db = new appContext(connectionConfiguration))
                {
                    // The lookup uses CanvasCoursesId, not the primary key Id that Delete and
                    // FindCanvasCourse use, so the incoming object must carry that identifier.
                    CanvasCourse a_CanvasCourse = db.CanvasCourses.Where(c => c.CanvasCoursesId == CanvasCourse.CanvasCoursesId).FirstOrDefault();

                    if (a_CanvasCourse != null)
                    {
                        // Only these seven columns are copied onto the tracked row. Any other
                        // property on the incoming object is ignored.
                        a_CanvasCourse.TenantId = CanvasCourse.TenantId;
                        a_CanvasCourse.ModifiedBy = CanvasCourse.ModifiedBy;
                        a_CanvasCourse.ModifiedDate = CanvasCourse.ModifiedDate;
                        a_CanvasCourse.Status = CanvasCourse.Status;
                        a_CanvasCourse.FinalGradeCutOffDate = CanvasCourse.FinalGradeCutOffDate;
                        a_CanvasCourse.StartDate = CanvasCourse.StartDate;
                        a_CanvasCourse.EndDate = CanvasCourse.EndDate;
                        db.SaveChanges();
                        // This runs after the course row is committed. If it throws, the course
                        // changes stay saved but result remains false and the error is logged. The
                        // enrollments are matched by the course's telreLiaSessionId.
                        canvasEnrollmentRepository.UpdateCutoffDate(CanvasCourse.FinalGradeCutOffDate, CanvasCourse.telreLiaSessionId, connectionConfiguration);
                        result = true;
                    }
                    else
                    {
                        Logger.Message = "CanvasCourse record ID " + CanvasCourse.Id + " was not found for save.";
                        // A missing record is logged under UpdateLog rather than ErrorLog, which
                        // keeps not-found cases apart from exceptions in the log.
                        Logger.LoggerGroupId = (long)LoggerGroups.UpdateLog;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Message = ex.Message;
                Logger.LoggerGroupId = (long)LoggerGroups.ErrorLog;
            }

            _ILogger.Log(Logger, connectionConfiguration);
            return result;
        }
        public bool Delete(EntityBase entityBase, ConnectionConfiguration connectionConfiguration)
        {
            bool result = false;
            Logger Logger = new Logger()
            {
                TenantId = entityBase.TenantId,
                LoggerGroupId = (long)LoggerGroups.TransactionLog,
                Message = "CanvasCourse record ID " + entityBase.Id + " deleted successfully.",
                LoggerTypeId = (long)LoggerTypes.Application,
                Action = "Delete_CanvasCourse",
                Source = "CanvasCourseRepositoryEF",
                Status = (int)EntityStatus.Active,
                CreatedDate = DateTime.Now,
                ModifiedDate = DateTime.Now,
                CreatedBy = entityBase.CreatedBy,
                ModifiedBy = entityBase.ModifiedBy
            };
            try
            {
                using (var db = new appContext(connectionConfiguration))
                {
                    // The lookup uses the primary key Id, and only the Id, TenantId and audit
                    // fields of entityBase are read.
                    CanvasCourse a_CanvasCourse = db.CanvasCourses.Where(c => c.Id == entityBase.Id).FirstOrDefault();
                    if (a_CanvasCourse != null)
                    {
                        // This is a hard delete: the row is removed from the table rather than
                        // having its Status changed.
                        db.CanvasCourses.Remove(a_CanvasCourse);
                        db.SaveChanges();
                        result = true;
                        Logger.Message = "CanvasCourse " + a_CanvasCourse.Id + " , record ID " + entityBase.Id + " deleted successfully.";
                    }
                    else
                    {
                        Logger.Message = "CanvasCourse record ID " + entityBase.Id + " was not found for delete.";
                        Logger.LoggerGroupId = (long)LoggerGroups.UpdateLog;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Message = ex.Message;
                Logger.LoggerGroupId = (long)LoggerGroups.ErrorLog;
            }

            _ILogger.Log(Logger, connectionConfiguration);
            return result;
        }
        public List<CanvasCourse> GetCanvasCourses(long TenantId, ConnectionConfiguration connectionConfiguration)
        {
            // The message "GetCanvasCourses Err" is only a fallback. It is overwritten by the
            // exception text whenever the entry is actually written. CreatedBy and ModifiedBy are
            // fixed at "1" because no user is passed in.
            Logger Logger = new Logger()
            {
                TenantId = TenantId,
                LoggerGroupId = (long)LoggerGroups.TransactionLog,
                Message = "GetCanvasCourses Err",
                LoggerTypeId = (long)LoggerTypes.Application,
                Action = "Get_CanvasCourses",
                Source = "CanvasCourseRepositoryEF",
                Status = (int)EntityStatus.Active,
                CreatedDate = DateTime.Now,
                ModifiedDate = DateTime.Now,
                CreatedBy = "1",
                ModifiedBy = "1"
            };
            try
            {
                using (var db = new appContext(connectionConfiguration))
                {
                    // The successful return leaves before the log call, so only failures are
                    // written to the log. Callers get null on failure and an empty list when
                    // nothing is active for the tenant.
                    return db.CanvasCourses.Where(s => s.TenantId == TenantId && s.Status == (int)EntityStatus.Active).ToList();
                }
            }
            catch (Exception ex)
            {
                Logger.Message = ex.Message;
                Logger.LoggerGroupId = (long)LoggerGroups.ErrorLog;
            }
            _ILogger.Log(Logger, connectionConfiguration);
            return null;
        }
        public CanvasCourse GetCanvasCoursesByCanvasSisId(long TenantId, string CanvasSisId, ConnectionConfiguration connectionConfiguration)
        {
            // This entry is written only from the catch path, so its fixed message and audit
            // fields appear only for failures.
            Logger Logger = new Logger()
            {
                TenantId = TenantId,
                LoggerGroupId = (long)LoggerGroups.TransactionLog,
                Message = "GetCanvasCourses Err",
                LoggerTypeId = (long)LoggerTypes.Application,
                Action = "Get_CanvasCourses",
                Source = "CanvasCourseRepositoryEF",
                Status = (int)EntityStatus.Active,
                CreatedDate = DateTime.Now,
                ModifiedDate = DateTime.Now,
                CreatedBy = "1",
                ModifiedBy = "1"
            };
            try
            {
                using (var db = new appContext(connectionConfiguration))
                {
                    // Matches on tenant, session id and active status. Null means either no match or
                    // an error.
                    return db.CanvasCourses.Where(s => s.TenantId == TenantId && s.Status == (int)EntityStatus.Active && s.telreLiaSessionId == CanvasSisId).OrderByDescending(s => s.Status == (int)EntityStatus.Active).FirstOrDefault();
                }
            }
            catch (Exception ex)
            {
                Logger.Message = ex.Message;
                Logger.LoggerGroupId = (long)LoggerGroups.ErrorLog;
            }

            // Reached only after an exception, because both a match and no match return from
            // inside the try block.
            _ILogger.Log(Logger, connectionConfiguration);
            return null;
        }
        public IEnumerable<CanvasCourse> Search(long TenantId, string keyword, ConnectionConfiguration connectionConfiguration)
        {
            // As with the other readers, this entry is logged only when the query throws.
            Logger Logger = new Logger()
            {
                TenantId = TenantId,
                LoggerGroupId = (long)LoggerGroups.TransactionLog,
                Message = "SearchCanvasCourses Err",
                LoggerTypeId = (long)LoggerTypes.Application,
                Action = "Search_CanvasCourses",
                Source = "CanvasCourseRepositoryEF",
                Status = (int)EntityStatus.Active,
                CreatedDate = DateTime.Now,
                ModifiedDate = DateTime.Now,
                CreatedBy = "1",
                ModifiedBy = "1"
            };

            try
            {
                using (var db = new appContext(connectionConfiguration))
                {
                    // ToPagedList runs the query while the context is still open. It always
                    // returns the first page of at most 25 rows, ordered by Id. For example, with
                    // 60 active courses whose session id contains the keyword, the 25 lowest Ids
                    // come back. The OrderBy ahead of it gives the paging a stable order. The
                    // match is a substring test on telreLiaSessionId only.
                    return db.CanvasCourses.Where(s => s.TenantId == TenantId && s.Status == (int)EntityStatus.Active && s.telreLiaSessionId.Contains(keyword)).OrderBy(s => s.Id).ToPagedList(1,25);
                }
            }
            catch (Exception ex)
            {
                Logger.Message = ex.Message;
                Logger.LoggerGroupId = (long)LoggerGroups.ErrorLog;
            }

            _ILogger.Log(Logger, connectionConfiguration);
            return null;
        }
        /// <summary>
        /// This static logger is initialised before any instance field, so the enrollment
        /// repository field above can receive it at construction.
        /// </summary>
        private static readonly ILogger _EnrollmentLogger = new LoggerRepositoryEF();
        /// <summary>
        /// Unlike the other readers, this lookup does not filter by tenant or status, so it can
        /// return inactive courses and courses from any tenant.
        /// </summary>
        public CanvasCourse FindCanvasCourse(long CanvasCourseId, ConnectionConfiguration connectionConfiguration)
        {
            Logger Logger = new Logger()
            {
                TenantId = 1,
                LoggerGroupId = (long)LoggerGroups.TransactionLog,
                Message = "GetCanvasCourses Err",
                LoggerTypeId = (long)LoggerTypes.Application,
                Action = "Find_CanvasCourse",
                Source = "CanvasCourseRepositoryEF",
                Status = (int)EntityStatus.Active,
                CreatedDate = DateTime.Now,
                ModifiedDate = DateTime.Now,
                CreatedBy = "1",
                ModifiedBy = "1"
            };
            try
            {
                using (var db = new appContext(connectionConfiguration))
                {
                    // The context is new, so Find has no cached entities and goes to the database.
                    // It returns null when no row has that key, which callers cannot tell apart
                    // from the null returned after an error.
                    return db.CanvasCourses.Find(CanvasCourseId);
                }
            }
            catch (Exception ex)
            {
                Logger.Message = ex.Message;
                Logger.LoggerGroupId = (long)LoggerGroups.ErrorLog;
            }

            _ILogger.Log(Logger, connectionConfiguration);
            return null;
        }
    }
}
