/*
 * Stores and reads CanvasGrade rows through Entity Framework for one tenant at a time, and writes
 * a log entry through the injected logger. Every method opens its own appContext from the given
 * ConnectionConfiguration and disposes it before returning, so no context or entity tracking
 * outlives a call. Each method first builds a Logger entry that assumes success, then overwrites
 * its message and group on a missing row or an exception. The writes (Add, Save, Delete) always
 * log once. The reads return from inside the using block, so they log only when they fail and then
 * return null.
 */
using EntityModels;
using PagedList;
using Providers.EF.Context;
using Providers.IRepositories;
using System;
using System.Collections.Generic;
using System.Linq;
using Utilities;

namespace Providers.EF.Repositories
{
    public class CanvasGradeRepositoryEF : IDisposable, ICanvasGradeRepository
    {
        /// <summary>
        /// The single constructor always replaces this default instance with the injected logger,
        /// so every log call goes to the caller's implementation.
        /// </summary>
        private readonly ILogger _ILogger = new LoggerRepositoryEF();

        public CanvasGradeRepositoryEF(ILogger ILogger)
        {
            _ILogger = ILogger;
        }

        /// <summary>
        /// The class holds no disposable members of its own because each method disposes its
        /// context, so Dispose only suppresses finalization.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }


        public long Add(CanvasGrade CanvasGrade, ConnectionConfiguration connectionConfiguration)
        {
            // -1 is the result the caller sees when the insert throws.
            var id = -1L;

            Logger Logger = new Logger()
            {
                TenantId = CanvasGrade.TenantId,
                LoggerGroupId = (int)Constants.LoggerGroupId.Info,
                LoggerTypeId = (int)Constants.LoggerTypeId.DBActions,
                Action = "Add_CanvasGrade",
                Source = "CanvasGradeRepositoryEF",
                Status = (int)Constants.Status.Active,
                CreatedDate = DateTime.Now,
                ModifiedDate = DateTime.Now,
                CreatedBy = CanvasGrade.CreatedBy,
                ModifiedBy = CanvasGrade.ModifiedBy
            };

            try
            {
                using (appContext db = new appContext(connectionConfiguration))
                {
                    db.CanvasGrades.Add(CanvasGrade);
                    db.SaveChanges();
                    // The Id is read only after SaveChanges, which is when EF fills in a
                    // store-generated key on the added entity.
                    id = CanvasGrade.Id;
                    Logger.Message = string.Concat("CanvasGrade ", CanvasGrade.Id.ToString(), " , record ID " + id.ToString() + " added successfully.");
                }
            }
            catch (Exception e)
            {
                // Keeps the innermost message up to two levels deep. For example, an exception
                // wrapping one that wraps a third logs the third one's text, and a lone exception
                // logs its own.
                Logger.Message = e.Message;
                if (e.InnerException != null)
                    Logger.Message = e.InnerException.Message;
                if (e.InnerException != null && e.InnerException.InnerException != null)
                    Logger.Message = e.InnerException.InnerException.Message;
                Logger.LoggerGroupId = (int)Constants.LoggerGroupId.Error;
            }
            _ILogger.Log(Logger, connectionConfiguration);

            return id;
        }

        public bool Save(CanvasGrade CanvasGrade, ConnectionConfiguration connectionConfiguration)
        {
            // Stays false both when no row has the given Id and when the update throws, so a false
            // result does not say which of the two happened.
            var saved = false;


            Logger Logger = new Logger()
            {
                TenantId = CanvasGrade.TenantId,
                LoggerGroupId = (int)Constants.LoggerGroupId.Info,
                Message = string.Concat("CanvasGrade ", CanvasGrade.Id.ToString(), " , record ID " + CanvasGrade.Id.ToString() + " saved successfully."),
                LoggerTypeId = (int)Constants.LoggerTypeId.DBActions,
                Action = "Save_CanvasGrade",
                Source = "CanvasGradeRepositoryEF",
                Status = (int)Constants.Status.Active,
                CreatedDate = DateTime.Now,
                ModifiedDate = DateTime.Now,
                CreatedBy = CanvasGrade.CreatedBy,
                ModifiedBy = CanvasGrade.ModifiedBy
            };

            try
            {
                using (appContext db = new appContext(connectionConfiguration))
                {

                    // The row is loaded into this context so the property changes below are
                    // tracked and written by SaveChanges.
                    CanvasGrade oCanvasGrade = db.CanvasGrades.Where(c => c.Id == CanvasGrade.Id).FirstOrDefault();
                    if (oCanvasGrade != null)
                    {
                        // Only these four fields are copied onto the stored row, so a change to
                        // any other CanvasGrade property passed in is not persisted by Save.
                        oCanvasGrade.TenantId = CanvasGrade.TenantId;
                        oCanvasGrade.ModifiedBy = CanvasGrade.ModifiedBy;
                        oCanvasGrade.ModifiedDate = CanvasGrade.ModifiedDate;
                        oCanvasGrade.Status = CanvasGrade.Status;

                        db.SaveChanges();
                        saved = true;
                    }
                    else
                    {
                        Logger.Message = "CanvasGrade record ID " + CanvasGrade.Id.ToString() + " was not found for save.";
                        Logger.LoggerGroupId = (int)Constants.LoggerGroupId.Warn;
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Message = e.Message;
                Logger.LoggerGroupId = (int)Constants.LoggerGroupId.Error;
            }
            _ILogger.Log(Logger, connectionConfiguration);

            return saved;
        }


        /// <summary>
        /// Takes only an EntityBase, since just its Id, tenant and user fields are used to find the
        /// row and fill in the log.
        /// </summary>
        public bool Delete(EntityBase entityBase, ConnectionConfiguration connectionConfiguration)
        {
            var deleted = false;
            Logger Logger = new Logger()
            {
                TenantId = entityBase.TenantId,
                LoggerGroupId = (int)Constants.LoggerGroupId.Info,
                Message = "CanvasGrade record ID " + entityBase.Id.ToString() + " deleted successfully.",
                LoggerTypeId = (int)Constants.LoggerTypeId.DBActions,
                Action = "Delete_CanvasGrade",
                Source = "CanvasGradeRepositoryEF",
                Status = (int)Constants.Status.Active,
                CreatedDate = DateTime.Now,
                ModifiedDate = DateTime.Now,
                CreatedBy = entityBase.CreatedBy,
                ModifiedBy = entityBase.ModifiedBy
            };

            try
            {
                using (appContext db = new appContext(connectionConfiguration))
                {
                    CanvasGrade oCanvasGrade = db.CanvasGrades.Where(c => c.Id == entityBase.Id).FirstOrDefault();
                    if (oCanvasGrade != null)
                    {
                        // Removes the row itself instead of changing its Status. The row also goes
                        // if it is already inactive, which the read methods would hide anyway.
                        db.CanvasGrades.Remove(oCanvasGrade);
                        db.SaveChanges();
                        deleted = true;
                        Logger.Message = "CanvasGrade " + oCanvasGrade.Id.ToString() + " , record ID " + entityBase.Id.ToString() + " deleted successfully.";

                    }
                    else
                    {
                        Logger.Message = "CanvasGrade record ID " + entityBase.Id.ToString() + " was not found for delete.";
                        Logger.LoggerGroupId = (int)Constants.LoggerGroupId.Warn;
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Message = e.Message;
                Logger.LoggerGroupId = (int)Constants.LoggerGroupId.Error;
            }
            _ILogger.Log(Logger, connectionConfiguration);

            return deleted;
        }

        /// <summary>
        /// Returns the tenant's rows whose Status is Active. No match gives an empty list while a
        /// failure gives null, so callers must check for both.
        /// </summary>
        public List<CanvasGrade> GetCanvasGrades(long TenantId, ConnectionConfiguration connectionConfiguration)
        {
            Logger Logger = new Logger()
            {
                TenantId = TenantId,
                LoggerGroupId = (int)Constants.LoggerGroupId.Info,
                Message = "GetCanvasGrades Err",
                LoggerTypeId = (int)Constants.LoggerTypeId.DBActions,
                Action = "Get_CanvasGrades",
                Source = "CanvasGradeRepositoryEF",
                Status = (int)Constants.Status.Active,
                CreatedDate = DateTime.Now,
                ModifiedDate = DateTime.Now,
                CreatedBy = "1",
                ModifiedBy = "1"
            };
            try
            {
                using (appContext db = new appContext(connectionConfiguration))
                {

                    // The query runs with ToList while the context is still open, because a
                    // deferred query would fail once the using block disposes it.
                    return db.CanvasGrades.Where(s => s.TenantId == TenantId && s.Status == (int)Constants.Status.Active).ToList();
                }
            }
            catch (Exception e)
            {
                Logger.Message = e.Message;
                Logger.LoggerGroupId = (int)Constants.LoggerGroupId.Error;
            }
            _ILogger.Log(Logger, connectionConfiguration);

            return null;
        }

        /// <summary>
        /// Despite the parameter name, the value is compared against the text form of
        /// CanvasCoursesId, limited to active rows of the tenant.
        /// </summary>
        public CanvasGrade GetCanvasGradesByCanvasSisId(long TenantId, string CanvasSisId, ConnectionConfiguration connectionConfiguration)
        {
            Logger Logger = new Logger()
            {
                TenantId = TenantId,
                LoggerGroupId = (int)Constants.LoggerGroupId.Info,
                Message = "GetCanvasGrades Err",
                LoggerTypeId = (int)Constants.LoggerTypeId.DBActions,
                Action = "Get_CanvasGrades",
                Source = "CanvasGradeRepositoryEF",
                Status = (int)Constants.Status.Active,
                CreatedDate = DateTime.Now,
                ModifiedDate = DateTime.Now,
                CreatedBy = "1",
                ModifiedBy = "1"
            };
            try
            {
                using (appContext db = new appContext(connectionConfiguration))
                {

                    // This is an exact string match: "42" finds course id 42, but "042" or " 42"
                    // find nothing. With no OrderBy, which of several matching rows comes back is
                    // not fixed.
                    return db.CanvasGrades.Where(s => s.TenantId == TenantId && s.Status == (int)Constants.Status.Active && s.CanvasCoursesId.ToString() == CanvasSisId).FirstOrDefault();

                }
            }
            catch (Exception e)
            {
                Logger.Message = e.Message;
                Logger.LoggerGroupId = (int)Constants.LoggerGroupId.Error;
            }
            _ILogger.Log(Logger, connectionConfiguration);

            return null;
        }
        /// <summary>
        /// Returns a single fixed page: the first 25 active rows of the tenant, in Id order, whose
        /// CanvasCoursesId text contains the keyword.
        /// </summary>
        public IEnumerable<CanvasGrade> Search(long TenantId, string keyword, ConnectionConfiguration connectionConfiguration)
        {
            Logger Logger = new Logger()
            {
                TenantId = TenantId,
                LoggerGroupId = (int)Constants.LoggerGroupId.Info,
                Message = "SearchCanvasGrades Err",
                LoggerTypeId = (int)Constants.LoggerTypeId.DBActions,
                Action = "Search_CanvasGrades",
                Source = "CanvasGradeRepositoryEF",
                Status = (int)Constants.Status.Active,
                CreatedDate = DateTime.Now,
                ModifiedDate = DateTime.Now,
                CreatedBy = "1",
                ModifiedBy = "1"
            };
            try
            {
                using (appContext db = new appContext(connectionConfiguration))
                {

                    // Because this is a substring test, keyword "12" matches course ids 12, 120
                    // and 312. Rows past the 25th can never be reached through this method.
                    // ToPagedList runs the query before the context is disposed.
                    return db.CanvasGrades.Where(s => s.TenantId == TenantId && s.Status == (int)Constants.Status.Active && s.CanvasCoursesId.ToString().Contains(keyword)).OrderBy(s => s.Id).ToPagedList(1, 25);
                }
            }
            catch (Exception e)
            {
                Logger.Message = e.Message;
                Logger.LoggerGroupId = (int)Constants.LoggerGroupId.Error;
            }
            _ILogger.Log(Logger, connectionConfiguration);

            return null;
        }

        /// <summary>
        /// Looks up by primary key only, with no tenant or Status filter, so it can return an
        /// inactive row or one from another tenant. Failures are logged under tenant 1.
        /// </summary>
        public CanvasGrade FindCanvasGrade(long CanvasGradeId, ConnectionConfiguration connectionConfiguration)
        {
            Logger Logger = new Logger()
            {
                TenantId = 1,
                LoggerGroupId = (int)Constants.LoggerGroupId.Info,
                Message = "GetCanvasGrades Err",
                LoggerTypeId = (int)Constants.LoggerTypeId.DBActions,
                Action = "Find_CanvasGrade",
                Source = "CanvasGradeRepositoryEF",
                Status = (int)Constants.Status.Active,
                CreatedDate = DateTime.Now,
                ModifiedDate = DateTime.Now,
                CreatedBy = "1",
                ModifiedBy = "1"
            };
            try
            {
                using (appContext db = new appContext(connectionConfiguration))
                {

                    // Find can return an entity the context already tracks without a query, but
                    // here the context is new, so it always queries the store. It gives null when
                    // no row has that key.
                    return db.CanvasGrades.Find(CanvasGradeId);
                }
            }
            catch (Exception e)
            {
                Logger.Message = e.Message;
                Logger.LoggerGroupId = (int)Constants.LoggerGroupId.Error;
            }
            _ILogger.Log(Logger, connectionConfiguration);

            return null;
        }

        /// <summary>
        /// Lists each distinct CanvasCoursesId that has at least one active grade row for the
        /// tenant, in ascending order.
        /// </summary>
        public List<CanvasActiveEnrollmentDto> GetActiveEnrollmentCourses(long TenantId,ConnectionConfiguration connectionConfiguration)
        {
            Logger Logger = new Logger()
            {
                TenantId = TenantId,
                LoggerGroupId = (int)Constants.LoggerGroupId.Info,
                Message = "SearchCanvasGrades Err",
                LoggerTypeId = (int)Constants.LoggerTypeId.DBActions,
                Action = "Search_CanvasGrades",
                Source = "CanvasGradeRepositoryEF",
                Status = (int)Constants.Status.Active,
                CreatedDate = DateTime.Now,
                ModifiedDate = DateTime.Now,
                CreatedBy = "1",
                ModifiedBy = "1"
            };
            try
            {
                using (appContext db = new appContext(connectionConfiguration))
                {
                    var data = db.CanvasGrades.Where(s => s.TenantId == TenantId && s.Status == (int)Constants.Status.Active);
                    // Grouping collapses every row of the same course into one DTO whose id and
                    // CanvasCoursesId are both that course id. For example, active rows with
                    // course ids 7, 7 and 3 give two DTOs, for 3 and 7 in that order.
                    var newdata = data.GroupBy(c => c.CanvasCoursesId).OrderBy(c => c.Key).Select(c => new CanvasActiveEnrollmentDto { id = c.Key, CanvasCoursesId = c.FirstOrDefault().CanvasCoursesId });
                      // The list is materialized here so the grouped query runs while the context
                      // is still open.
                      return newdata.ToList<CanvasActiveEnrollmentDto>();
                }
            }
            catch (Exception e)
            {
                Logger.Message = e.Message;
                Logger.LoggerGroupId = (int)Constants.LoggerGroupId.Error;
            }
            _ILogger.Log(Logger, connectionConfiguration);

            return null;
        }
    }
}
