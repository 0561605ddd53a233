/*
 * Stores, updates, removes and reads CanvasActiveEnrollmentCourse rows through Entity Framework.
 * Each data method opens its own appContext from the caller's ConnectionConfiguration, so no
 * context is shared between methods. Each one first builds a Logger record marked Success,
 * switches it to NotFound or Failure as the work goes, and hands it to the injected ILogger. Add,
 * Save and Delete log on both success and failure. The read methods return from inside their try
 * block, so they log only when the query throws and then return null. Reads are limited to one
 * tenant and to active status, except the lookup by primary key.
 */
using Providers.EF.Context;
using EntityModels;
using System;
using System.Collections.Generic;
using System.Linq;
using Providers.IRepositories;
using PagedList;

namespace Providers.EF.Repositories
{
    public class CanvasActiveEnrollmentCourseRepositoryEF : IDisposable, ICanvasActiveEnrollmentCourseRepository
    {
        /// <summary>
        /// The field starts as a LoggerRepositoryEF instance, but the constructor replaces it with
        /// the ILogger it is given, so all log records go to the caller's logger.
        /// </summary>
        private readonly ILogger _ILogger = new LoggerRepositoryEF();
        public CanvasActiveEnrollmentCourseRepositoryEF(ILogger ILogger)
        {
            _ILogger = ILogger;
        }

        /// <summary>
        /// There are no resources to release here, because each method disposes its own context in
        /// a using block; this only suppresses finalization.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Add a new CanvasActiveEnrollmentCourse
        /// </summary>
        /// <param name="CanvasActiveEnrollmentCourse"></param>
        /// <param name="connectionConfiguration"></param>
        /// <returns></returns>
        public long Add(CanvasActiveEnrollmentCourse CanvasActiveEnrollmentCourse, ConnectionConfiguration connectionConfiguration)
        {
            // The result stays -1 whenever the insert does not complete, because rID is set only
            // after SaveChanges returns.
            long rID = -1;
            //Create a success log
            Logger Logger = new Logger
            {
                TenantId = CanvasActiveEnrollmentCourse.TenantId,
                LoggerGroupId = (long)LoggerGroup.Success,
                LoggerTypeId = (long)LoggerType.Informational,
                Action = "Add_CanvasActiveEnrollmentCourse",
                Source = "CanvasActiveEnrollmentCourseRepositoryEF",
                Status = (int)EntityStatus.Active,
                CreatedDate = DateTime.Now,
                ModifiedDate = DateTime.Now,
                CreatedBy = CanvasActiveEnrollmentCourse.CreatedBy,
                ModifiedBy = CanvasActiveEnrollmentCourse.ModifiedBy
            };

            // The Message is filled in only after the insert or in the catch, so a failed call
            // logs just the exception text.
            try
            {
                using (appContext db = new appContext(connectionConfiguration))
                {
                    db.CanvasActiveEnrollmentCourses.Add(CanvasActiveEnrollmentCourse);
                    db.SaveChanges();

                    // The Id is read after SaveChanges, when Entity Framework has written any
                    // store-generated key back onto the tracked entity; the message therefore
                    // shows the same number twice.
                    rID = CanvasActiveEnrollmentCourse.Id;
                    Logger.Message = "CanvasActiveEnrollmentCourse " + CanvasActiveEnrollmentCourse.Id + " , record ID " + rID + " added successfully.";
                }                
            }
            catch (Exception ex)
            {
                // Each deeper exception that exists overwrites the message, down to two levels, so
                // the innermost of them is logged; when the inner exception has its own inner
                // exception, that third message is the one kept.
                Logger.Message = ex.Message;
                if (ex.InnerException != null)
                {
                    Logger.Message = ex.InnerException.Message;
                }
                if (ex.InnerException != null && ex.InnerException.InnerException != null)
                {
                    Logger.Message = ex.InnerException.InnerException.Message;
                }
                Logger.LoggerGroupId = (long)LoggerGroup.Failure;
            }

            //add Logs to DB
            _ILogger.Log(Logger, connectionConfiguration);

            return rID;
        }

        /// <summary>
        /// Save an existing CanvasActiveEnrollmentCourse
        /// </summary>
        /// <param name="CanvasActiveEnrollmentCourse"></param>
        /// <param name="connectionConfiguration"></param>
        /// <returns></returns>
        public bool Save(CanvasActiveEnrollmentCourse CanvasActiveEnrollmentCourse, ConnectionConfiguration connectionConfiguration)
        {
            // Status stays false when the row is missing or the update throws, and becomes true
            // only after SaveChanges returns.
            bool Status = false;

            //Create a success log
            Logger Logger = new Logger
            {
                TenantId = CanvasActiveEnrollmentCourse.TenantId,
                LoggerGroupId = (long)LoggerGroup.Success,
                Message = "CanvasActiveEnrollmentCourse " + CanvasActiveEnrollmentCourse.Id + " , record ID " + CanvasActiveEnrollmentCourse.Id + " saved successfully.",
                LoggerTypeId = (long)LoggerType.Informational,
                Action = "Save_CanvasActiveEnrollmentCourse",
                Source = "CanvasActiveEnrollmentCourseRepositoryEF",
                Status = (int)EntityStatus.Active,
                CreatedDate = DateTime.Now,
                ModifiedDate = DateTime.Now,
                CreatedBy = CanvasActiveEnrollmentCourse.CreatedBy,
                ModifiedBy = CanvasActiveEnrollmentCourse.ModifiedBy
            };

            try
            {
                using (appContext db = new appContext(connectionConfiguration))
                {
                    // The row is loaded and tracked by this context, so SaveChanges detects the
                    // property changes below; no tenant filter applies, so the match is by Id
                    // alone.
                    CanvasActiveEnrollmentCourse Entity = db.CanvasActiveEnrollmentCourses.Where(c => c.Id == CanvasActiveEnrollmentCourse.Id).FirstOrDefault();
                    if (Entity != null)
                    {
                        // Only these four columns are copied from the argument; any other value on
                        // the passed object is ignored and the stored value is kept.
                        Entity.TenantId = CanvasActiveEnrollmentCourse.TenantId;
                        Entity.ModifiedBy = CanvasActiveEnrollmentCourse.ModifiedBy;
                        Entity.ModifiedDate = CanvasActiveEnrollmentCourse.ModifiedDate;
                        Entity.Status = CanvasActiveEnrollmentCourse.Status;
                        db.SaveChanges();
                        Status = true;
                    }
                    else
                    {
                        // This replaces the prebuilt success message, so a missing row is logged
                        // under NotFound rather than Success.
                        Logger.Message = "CanvasActiveEnrollmentCourse record ID " + CanvasActiveEnrollmentCourse.Id + " was not found for save.";
                        Logger.LoggerGroupId = (long)LoggerGroup.NotFound;
                    }
                }
            }
            catch (Exception ex)
            {
                // Unlike Add, only the outer exception's message is logged here.
                Logger.Message = ex.Message;
                Logger.LoggerGroupId = (long)LoggerGroup.Failure;
            }

            //add Logs to DB
            _ILogger.Log(Logger, connectionConfiguration);

            return Status;
        }

        /// <summary>
        /// Delete an existing CanvasActiveEnrollmentCourse
        /// </summary>
        /// <param name="entityBase"></param>
        /// <param name="connectionConfiguration"></param>
        /// <returns></returns>
        public bool Delete(EntityBase entityBase, ConnectionConfiguration connectionConfiguration)
        {
            bool Status = false;

            //Create a success log
            Logger Logger = new Logger
            {
                TenantId = entityBase.TenantId,
                LoggerGroupId = (long)LoggerGroup.Success,
                Message = "CanvasActiveEnrollmentCourse record ID " + entityBase.Id + " deleted successfully.",
                LoggerTypeId = (long)LoggerType.Informational,
                Action = "Delete_CanvasActiveEnrollmentCourse",
                Source = "CanvasActiveEnrollmentCourseRepositoryEF",
                Status = (int)EntityStatus.Active,
                CreatedDate = DateTime.Now,
                ModifiedDate = DateTime.Now,
                CreatedBy = entityBase.CreatedBy,
                ModifiedBy = entityBase.ModifiedBy
            };
            try
            {
                using (appContext db = new appContext(connectionConfiguration))
                {
                    // Only entityBase.Id is used to find the row; its TenantId and user fields
                    // feed the log record alone.
                    CanvasActiveEnrollmentCourse Entity = db.CanvasActiveEnrollmentCourses.Where(c => c.Id == entityBase.Id).FirstOrDefault();
                    if (Entity != null)
                    {
                        // Remove followed by SaveChanges deletes the row from the table; the
                        // Status column plays no part in this delete.
                        db.CanvasActiveEnrollmentCourses.Remove(Entity);
                        db.SaveChanges();
                        Status = true;
                        // The success message is rebuilt after the delete; Entity.Id and
                        // entityBase.Id are equal here, since the row was matched on that Id.
                        Logger.Message = "CanvasActiveEnrollmentCourse " + Entity.Id + " , record ID " + entityBase.Id + " deleted successfully.";
                    }
                    else
                    {
                        Logger.Message = "CanvasActiveEnrollmentCourse record ID " + entityBase.Id + " was not found for delete.";
                        Logger.LoggerGroupId = (long)LoggerGroup.NotFound;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Message = ex.Message;
                Logger.LoggerGroupId = (long)LoggerGroup.Failure;
            }

            //add Logs to DB
            _ILogger.Log(Logger, connectionConfiguration);

            return Status;

        }

        /// <summary>
        ///  Get a list of all CanvasActiveEnrollmentCourses
        /// </summary>
        /// <param name="TenantId"></param>
        /// <param name="connectionConfiguration"></param>
        /// <returns></returns>
        public List<CanvasActiveEnrollmentCourse> GetCanvasActiveEnrollmentCourses(long TenantId, ConnectionConfiguration connectionConfiguration)
        {
            //Create a success log
            Logger Logger = new Logger
            {
                TenantId = TenantId,
                LoggerGroupId = (long)LoggerGroup.Success,
                Message = "GetCanvasActiveEnrollmentCourses Err",
                LoggerTypeId = (long)LoggerType.Informational,
                Action = "Get_CanvasActiveEnrollmentCourses",
                Source = "CanvasActiveEnrollmentCourseRepositoryEF",
                Status = (int)EntityStatus.Active,
                CreatedDate = DateTime.Now,
                ModifiedDate = DateTime.Now,
                CreatedBy = "1",
                ModifiedBy = "1"
            };

            // ToList runs the query inside the using block, so the list stays usable after the
            // context is disposed. The return also skips the logging below, which therefore runs
            // only when the query throws.
            try
            {
                using (appContext db = new appContext(connectionConfiguration))
                {
                    // Returns the tenant's active rows (Status 1).
                    return db.CanvasActiveEnrollmentCourses.Where(s => s.TenantId == TenantId && s.Status == (int)EntityStatus.Active).ToList();
                }
            }
            catch (Exception ex)
            {
                // Failure replaces the Success group, and the log goes out with the preset
                // CreatedBy and ModifiedBy of "1".
                Logger.Message = ex.Message;
                Logger.LoggerGroupId = (long)LoggerGroup.Failure;
            }

            //add Logs to DB
            _ILogger.Log(Logger, connectionConfiguration);

            // A null result, not an empty list, shows that the query threw; a tenant with no
            // active rows gets an empty list.
            return null;
        }


        /// <summary>
        ///  Get CanvasActiveEnrollmentCourses By CanvasSisId
        /// </summary>
        /// <param name="TenantId"></param>
        /// <param name="connectionConfiguration"></param>
        /// <returns></returns>
        public CanvasActiveEnrollmentCourse GetCanvasActiveEnrollmentCoursesByCanvasSisId(long TenantId, string CanvasSisId, ConnectionConfiguration connectionConfiguration)
        {
            //Create a success log
            Logger Logger = new Logger
            {
                TenantId = TenantId,
                LoggerGroupId = (long)LoggerGroup.Success,
                Message = "GetCanvasActiveEnrollmentCourses Err",
                LoggerTypeId = (long)LoggerType.Informational,
                Action = "Get_CanvasActiveEnrollmentCourses",
                Source = "CanvasActiveEnrollmentCourseRepositoryEF",
                Status = (int)EntityStatus.Active,
                CreatedDate = DateTime.Now,
                ModifiedDate = DateTime.Now,
                CreatedBy = "1",
                ModifiedBy = "1"
            };

            // CanvasCoursesId is compared as text, so CanvasSisId must match its string form
            // exactly: a stored course id of 42 matches "42" but not "042" or " 42".
            try
            {
                using (appContext db = new appContext(connectionConfiguration))
                {
                    // Only the tenant's active row with this course id is returned; when none
                    // matches, the result is null.
                    return db.CanvasActiveEnrollmentCourses.Where(s => s.TenantId == TenantId && s.Status == (int)EntityStatus.Active
                    && s.CanvasCoursesId.ToString() == CanvasSisId
                    )
                    .FirstOrDefault();

                }
            }
            catch (Exception ex)
            {
                Logger.Message = ex.Message;
                Logger.LoggerGroupId = (long)LoggerGroup.Failure;
            }

            //add Logs to DB
            _ILogger.Log(Logger, connectionConfiguration);

            // This null means the query threw; a lookup that matches nothing returns null above.
            return null;
        }

        /// <summary>
        /// Search CanvasActiveEnrollmentCourses
        /// </summary>
        /// <param name="TenantId"></param>
        /// <param name="keyword"></param>
        /// <param name="connectionConfiguration"></param>
        /// <returns></returns>
        public IEnumerable<CanvasActiveEnrollmentCourse> Search(long TenantId, string keyword, ConnectionConfiguration connectionConfiguration)
        {
            //Create a success log
            Logger Logger = new Logger
            {
                TenantId = TenantId,
                LoggerGroupId = (long)LoggerGroup.Success,
                Message = "SearchCanvasActiveEnrollmentCourses Err",
                LoggerTypeId = (long)LoggerType.Informational,
                Action = "Search_CanvasActiveEnrollmentCourses",
                Source = "CanvasActiveEnrollmentCourseRepositoryEF",
                Status = (int)EntityStatus.Active,
                CreatedDate = DateTime.Now,
                ModifiedDate = DateTime.Now,
                CreatedBy = "1",
                ModifiedBy = "1"
            };

            // Contains matches anywhere in the text, so the keyword "4" finds course ids 4, 14 and
            // 40 alike.
            try
            {
                using (appContext db = new appContext(connectionConfiguration))
                {
                    // Only the first page of 25 active tenant rows whose course id text contains
                    // the keyword is returned, ordered by Id; EF requires the OrderBy before
                    // paging.
                    // ToPagedList runs its count and page query here, before the context is
                    // disposed, so the result can be used outside this block.
                    return db.CanvasActiveEnrollmentCourses
                      .Where(s => s.TenantId == TenantId && s.Status == (int)EntityStatus.Active && s.CanvasCoursesId.ToString().Contains(keyword))
                      .OrderBy(s => s.Id).ToPagedList(1, 25);
                }
            }
            catch (Exception ex)
            {
                Logger.Message = ex.Message;
                Logger.LoggerGroupId = (long)LoggerGroup.Failure;
            }

            //add Logs to DB
            _ILogger.Log(Logger, connectionConfiguration);

            // A null result tells the caller that the search threw, as opposed to an empty page
            // when nothing matches.
            return null;
        }

        /// <summary>
        /// Find a CanvasActiveEnrollmentCourse
        /// </summary>
        /// <param name="CanvasActiveEnrollmentCourseId"></param>
        /// <param name="connectionConfiguration"></param>
        /// <returns></returns>
        public CanvasActiveEnrollmentCourse FindCanvasActiveEnrollmentCourse(long CanvasActiveEnrollmentCourseId, ConnectionConfiguration connectionConfiguration)
        {
            //Create a success log
            Logger Logger = new Logger
            {
                TenantId = 1,
                LoggerGroupId = (long)LoggerGroup.Success,
                Message = "GetCanvasActiveEnrollmentCourses Err",
                LoggerTypeId = (long)LoggerType.Informational,
                Action = "Find_CanvasActiveEnrollmentCourse",
                Source = "CanvasActiveEnrollmentCourseRepositoryEF",
                Status = (int)EntityStatus.Active,
                CreatedDate = DateTime.Now,
                ModifiedDate = DateTime.Now,
                CreatedBy = "1",
                ModifiedBy = "1"
            };

            // Find looks up by primary key only and ignores tenant and status, so inactive rows
            // and other tenants' rows are returned too; it yields null when no row has that key.
            try
            {
                using (appContext db = new appContext(connectionConfiguration))
                {
                    return db.CanvasActiveEnrollmentCourses.Find(CanvasActiveEnrollmentCourseId);
                }
            }
            catch (Exception ex)
            {
                // The failure log carries the preset TenantId of 1, since this method receives no
                // tenant.
                Logger.Message = ex.Message;
                Logger.LoggerGroupId = (long)LoggerGroup.Failure;
            }

            //add Logs to DB
            _ILogger.Log(Logger, connectionConfiguration);

            return null;
        }
        /// <summary>
        ///  Get a list of all CanvasActiveEnrollmentCourses in group
        /// </summary>
        /// <param name="TenantId"></param>
        /// <param name="connectionConfiguration"></param>
        /// <returns></returns>
        public List<CanvasActiveEnrollmentDto> GetActiveEnrollmentCourses(long TenantId, ConnectionConfiguration connectionConfiguration)
        {
            //Create a success log
            Logger Logger = new Logger
            {
                TenantId = TenantId,
                LoggerGroupId = (long)LoggerGroup.Success,
                Message = "SearchCanvasActiveEnrollmentCourses Err",
                LoggerTypeId = (long)LoggerType.Informational,
                Action = "Search_CanvasActiveEnrollmentCourses",
                Source = "CanvasActiveEnrollmentCourseRepositoryEF",
                Status = (int)EntityStatus.Active,
                CreatedDate = DateTime.Now,
                ModifiedDate = DateTime.Now,
                CreatedBy = "1",
                ModifiedBy = "1"
            };

            try
            {
                using (appContext db = new appContext(connectionConfiguration))
                {
                    // The filter stays an IQueryable, so it is combined with the grouping below
                    // into a single database query rather than loaded first.
                    IQueryable<CanvasActiveEnrollmentCourse> CanvasActiveEnrollmentCourses =
                    db.CanvasActiveEnrollmentCourses.Where(
                    s => s.TenantId == TenantId &&
                    s.Status == (int)EntityStatus.Active);

                    // Grouping by CanvasCoursesId gives one DTO per distinct course id, in
                    // ascending order. Both id and CanvasCoursesId hold that same id, because
                    // every row in a group shares the key. For example, active rows with course
                    // ids 7, 3 and 7 give two DTOs, for 3 and then 7.
                    var CanvasActiveEnrollmentDtos =
                        CanvasActiveEnrollmentCourses
                        .GroupBy(c => c.CanvasCoursesId)
                        .OrderBy(c => c.Key)
                        .Select(c => new CanvasActiveEnrollmentDto 
                        {
                            id = c.Key,
                            CanvasCoursesId = c.FirstOrDefault().CanvasCoursesId
                        });

                    // ToList runs the query while the context is still open; as in the other
                    // reads, success returns here without logging.
                    return CanvasActiveEnrollmentDtos.ToList();
                }
            }
            catch (Exception ex)
            {
                Logger.Message = ex.Message;
                Logger.LoggerGroupId = (long)LoggerGroup.Failure;
            }

            //add Logs to DB
            _ILogger.Log(Logger, connectionConfiguration);

            // A null result means the query threw and the failure was logged.
            return null;
        }
    }
}
