/*
 * Stores, changes and reads CanvasEnrollment rows through appContext, opening a new context on
 * every call from the connectionConfiguration passed in. Every method first builds a Logger entry
 * with success values. That entry's message and group are changed on a not-found result or a
 * caught exception, and the entry goes to the injected ILogger once the context is closed. The
 * write methods log on every outcome and report failure through their return value (-1 or false).
 * The read methods return from inside the try, so they log only when an exception is caught, and
 * they then return null.
 */
using EntityModels;
using Providers.EF.Context;
using Providers.IRepositories;
using System;
using System.Collections.Generic;
using System.Linq;
using Utilities;
using PagedList;

namespace Providers.EF.Repositories
{
    public class CanvasEnrollmentRepositoryEF : IDisposable, ICanvasEnrollmentRepository
    {
        /// <summary>
        /// The initializer runs before the constructor body, and the only constructor always
        /// overwrites this field with its argument. A null argument is stored as it is, and the
        /// final Log call in every method would then throw.
        /// </summary>
        private readonly ILogger _ILogger = new LoggerRepositoryEF();
        public CanvasEnrollmentRepositoryEF(ILogger ILogger)
        {
            _ILogger = ILogger;
        }
        public void Dispose()
        {
            // Each method opens and disposes its own context, so an instance holds no connection
            // between calls.
            GC.SuppressFinalize(this);
        }
        public long Add(CanvasEnrollment CanvasEnrollment, ConnectionConfiguration connectionConfiguration)
        {
            // Stays -1 when saving throws, so callers can tell a failed insert from a stored row.
            long result = -1;
            var logger = new Logger
            {
                TenantId = CanvasEnrollment.TenantId,
                LoggerGroupId = (long)LoggerGroup.Success,
                LoggerTypeId = (long)LoggerType.Informational,
                Action = "Add_CanvasEnrollment",
                Source = "CanvasEnrollmentRepositoryEF",
                Status = (int)EntityStatus.Active,
                CreatedDate = DateTime.Now,
                ModifiedDate = DateTime.Now,
                CreatedBy = CanvasEnrollment.CreatedBy,
                ModifiedBy = CanvasEnrollment.ModifiedBy
            };
            try
            {
                using (var db = new appContext(connectionConfiguration))
                {
                    db.CanvasEnrollments.Add(CanvasEnrollment);
                    db.SaveChanges();
                    // Id is read after SaveChanges, so a key the store generates for the row is
                    // the one returned.
                    result = CanvasEnrollment.Id;
                    logger.Message = "CanvasEnrollment " + CanvasEnrollment.Id.ToString() + " , record ID " + result.ToString() + " added successfully.";
                }
            }
            catch (Exception ex)
            {
                // The deepest of up to three exception levels is kept. An exception that wraps one
                // inner exception, which wraps another, logs the message of the innermost one.
                logger.Message = ex.Message;
                if (ex.InnerException != null)
                {
                    logger.Message = ex.InnerException.Message;
                }

                if (ex.InnerException?.InnerException != null)
                {
                    logger.Message = ex.InnerException.InnerException.Message;
                }
                logger.LoggerGroupId = (long)LoggerGroup.Failure;
            }
            // This call sits outside the try, so an exception thrown while logging reaches the
            // caller even after the row was saved.
            _ILogger.Log(logger, connectionConfiguration);
            return result;
        }
        public bool Save(CanvasEnrollment CanvasEnrollment, ConnectionConfiguration connectionConfiguration)
        {
            var result = false;
            var logger = new Logger
            {
                TenantId = CanvasEnrollment.TenantId,
                LoggerGroupId = (long)LoggerGroup.Success,
                Message = "CanvasEnrollment " + CanvasEnrollment.Id.ToString() + " , record ID " + CanvasEnrollment.Id.ToString() + " saved successfully.",
                LoggerTypeId = (long)LoggerType.Informational,
                Action = "Save_CanvasEnrollment",
                Source = "CanvasEnrollmentRepositoryEF",
                Status = (int)EntityStatus.Active,
                CreatedDate = DateTime.Now,
                ModifiedDate = DateTime.Now,
                CreatedBy = CanvasEnrollment.CreatedBy,
                ModifiedBy = CanvasEnrollment.ModifiedBy
            };
            try
            {
                using (var db = new appContext(connectionConfiguration))
                {
                    // Looks the row up by Id only; the TenantId of the argument is not part of the
                    // filter.
                    var data = db.CanvasEnrollments.Where(c => c.Id == CanvasEnrollment.Id).FirstOrDefault();
                    if (data != null)
                    {
                        // Only these four fields are copied onto the stored row, and every other
                        // field of the argument is ignored.
                        data.TenantId = CanvasEnrollment.TenantId;                        
                        data.ModifiedBy = CanvasEnrollment.ModifiedBy;
                        data.ModifiedDate = CanvasEnrollment.ModifiedDate;
                        data.Status = CanvasEnrollment.Status;                        
                        db.SaveChanges();
                        result = true;
                    }
                    else
                    {
                        logger.Message = "CanvasEnrollment record ID " + CanvasEnrollment.Id.ToString() + " was not found for save.";
                        logger.LoggerGroupId = (long)LoggerGroup.NotFound;
                    }
                }
            }
            catch (Exception ex)
            {
                // Unlike Add, only the top exception's message is logged, and the method returns
                // false.
                logger.Message = ex.Message;
                logger.LoggerGroupId = (long)LoggerGroup.Failure;
            }
            _ILogger.Log(logger, connectionConfiguration);
            return result;
        }

        /// <summary>
        /// Sets FinalGradeCutOffDate on every active enrollment whose escWorksSessionId equals
        /// escworksSessionID. It returns true when at least one such row exists and no exception is
        /// caught.
        /// </summary>
        public bool UpdateCutoffDate(DateTime CutoffDate, string escworksSessionID, ConnectionConfiguration connectionConfiguration)
        {
            var result = false;
            var logger = new Logger
            {
                TenantId = Extensions.LongTryParseOrDefault(connectionConfiguration.CustomerId,0),
                LoggerGroupId = (long)LoggerGroup.Success,
                Message = "Cutoff date for session " + escworksSessionID.ToString() + " , changed to" + CutoffDate.ToString() +  " saved successfully.",
                LoggerTypeId = (long)LoggerType.Informational,
                Action = "Update_CutoffDate",
                Source = "CanvasEnrollmentRepositoryEF",
                Status = (int)EntityStatus.Active,
                CreatedDate = DateTime.Now,
                ModifiedDate = DateTime.Now,
                CreatedBy = "11111111-1111-1111-1111-111111111111",
                ModifiedBy = "11111111-1111-1111-1111-111111111111"
            };
            try
            {
                using (var db = new appContext(connectionConfiguration))
                {
                    // With no matching rows the not-found branch logs it and the method returns false.
                    var data = db.CanvasEnrollments.Where(c => c.escWorksSessionId == escworksSessionID && c.Status == (int)EntityStatus.Active);
                    // Any() and the foreach each send their own query for the same filter.
                    if (data.Any())
                    {
                        foreach (CanvasEnrollment enrollment in data)
                        {
                            enrollment.FinalGradeCutOffDate = CutoffDate;
                            // Each row is committed by its own SaveChanges. If a later row fails,
                            // the rows already saved keep the new date, and the method logs the
                            // failure and returns false.
                            db.SaveChanges();
                        }                        
                        result = true;
                    }
                    else
                    {
                        logger.Message = "Canvas Enrollment for escWorks Session ID " + escworksSessionID.ToString() + " was not found for save.";
                        logger.LoggerGroupId = (long)LoggerGroup.NotFound;
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Message = ex.Message;
                logger.LoggerGroupId = (long)LoggerGroup.Failure;
            }
            _ILogger.Log(logger, connectionConfiguration);
            return result;
        }

        /// <summary>
        /// Removes the row with entityBase.Id from the table instead of changing its Status. The
        /// TenantId of entityBase only labels the log entry and does not filter the rows.
        /// </summary>
        public bool Delete(EntityBase entityBase, ConnectionConfiguration connectionConfiguration)
        {
            var result = false;
            var logger = new Logger
            {
                TenantId = entityBase.TenantId,
                LoggerGroupId = (long)LoggerGroup.Success,
                Message = "CanvasEnrollment record ID " + entityBase.Id.ToString() + " deleted successfully.",
                LoggerTypeId = (long)LoggerType.Informational,
                Action = "Delete_CanvasEnrollment",
                Source = "CanvasEnrollmentRepositoryEF",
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
                    var data = db.CanvasEnrollments.Where(c => c.Id == entityBase.Id).FirstOrDefault();
                    if (data != null)
                    {
                        db.CanvasEnrollments.Remove(data);
                        db.SaveChanges();
                        result = true;
                        // data.Id equals entityBase.Id here, because the row was found by that
                        // key.
                        logger.Message = "CanvasEnrollment " + data.Id.ToString() + " , record ID " + entityBase.Id.ToString() + " deleted successfully.";
                    }
                    else
                    {
                        logger.Message = "CanvasEnrollment record ID " + entityBase.Id.ToString() + " was not found for delete.";
                        logger.LoggerGroupId = (long)LoggerGroup.NotFound;
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Message = ex.Message;
                logger.LoggerGroupId = (long)LoggerGroup.Failure;
            }
            _ILogger.Log(logger, connectionConfiguration);
            return result;
        }

        public List<CanvasEnrollment> GetCanvasEnrollments(long TenantId, ConnectionConfiguration connectionConfiguration)
        {
            // The message is preset to an error text, because this entry is only logged when the
            // query throws.
            var logger = new Logger
            {
                TenantId = TenantId,
                LoggerGroupId = (long)LoggerGroup.Success,
                Message = "GetCanvasEnrollments Err",
                LoggerTypeId = (long)LoggerType.Informational,
                Action = "Get_CanvasEnrollments",
                Source = "CanvasEnrollmentRepositoryEF",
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
                    // Every active record of the tenant is returned.
                    return db.CanvasEnrollments.Where(s => s.TenantId == TenantId && s.Status == (int)EntityStatus.Active).ToList();
                }
            }
            catch (Exception ex)
            {
                logger.Message = ex.Message;
                logger.LoggerGroupId = (long)LoggerGroup.Failure;
            }
            _ILogger.Log(logger, connectionConfiguration);
            return null;
        }

        /// <summary>
        /// CanvasSisId is compared against escWorksSessionId, not against a separate column.
        /// </summary>
        public CanvasEnrollment GetCanvasEnrollmentsByCanvasSisId(long TenantId, string CanvasSisId, ConnectionConfiguration connectionConfiguration)
        {
            var logger = new Logger
            {
                TenantId = TenantId,
                LoggerGroupId = (long)LoggerGroup.Success,
                Message = "GetCanvasEnrollments Err",
                LoggerTypeId = (long)LoggerType.Informational,
                Action = "Get_CanvasEnrollments",
                Source = "CanvasEnrollmentRepositoryEF",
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
                    // Only the tenant's active row with this session id is returned; when none
                    // matches, the result is null.
                    return db.CanvasEnrollments.Where(s => s.TenantId == TenantId && s.Status == (int)EntityStatus.Active && s.escWorksSessionId == CanvasSisId).FirstOrDefault();
                }
            }
            catch (Exception ex)
            {
                logger.Message = ex.Message;
                logger.LoggerGroupId = (long)LoggerGroup.Failure;
            }
            _ILogger.Log(logger, connectionConfiguration);
            return null;
        }

        public IEnumerable<CanvasEnrollment> Search(long TenantId, string keyword, ConnectionConfiguration connectionConfiguration)
        {
            var logger = new Logger
            {
                TenantId = TenantId,
                LoggerGroupId = (long)LoggerGroup.Success,
                Message = "SearchCanvasEnrollments Err",
                LoggerTypeId = (long)LoggerType.Informational,
                Action = "Search_CanvasEnrollments",
                Source = "CanvasEnrollmentRepositoryEF",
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
                    // Returns only the first page of 25 rows in ascending Id order, so the matches
                    // with the lowest Ids come back. With 40 matches, rows 26 to 40 are never
                    // returned by this method.
                    return db.CanvasEnrollments
                                .Where(s => s.TenantId == TenantId
                                        && s.Status == (int)EntityStatus.Active
                                        && (s.escWorksSessionId.Contains(keyword))
                                        )
                                .OrderBy(s => s.Id).ToPagedList(1, 25);
                }
            }
            catch (Exception ex)
            {
                logger.Message = ex.Message;
                logger.LoggerGroupId = (long)LoggerGroup.Failure;
            }
            _ILogger.Log(logger, connectionConfiguration);
            return null;
        }

        /// <summary>
        /// Status and tenant are not checked, so an inactive row or a row of any tenant is returned
        /// when its key matches. A key with no row gives null, just as a failure does.
        /// </summary>
        public CanvasEnrollment FindCanvasEnrollment(long CanvasEnrollmentId, ConnectionConfiguration connectionConfiguration)
        {
            var logger = new Logger
            {
                TenantId = 1,
                LoggerGroupId = (long)LoggerGroup.Success,
                Message = "GetCanvasEnrollments Err",
                LoggerTypeId = (long)LoggerType.Informational,
                Action = "Find_CanvasEnrollment",
                Source = "CanvasEnrollmentRepositoryEF",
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
                    // Find looks the row up by primary key in the context, which lives only for
                    // this call.
                    return db.CanvasEnrollments.Find(CanvasEnrollmentId);
                }
            }
            catch (Exception ex)
            {
                logger.Message = ex.Message;
                logger.LoggerGroupId = (long)LoggerGroup.Failure;
            }
            _ILogger.Log(logger, connectionConfiguration);
            return null;
        }

        /// <summary>
        /// Returns one entry per distinct CanvasCoursesId among the tenant's active enrollments
        /// whose final grade cutoff falls on today's date.
        /// </summary>
        public List<CanvasActiveEnrollmentDto> GetActiveEnrollmentCourses(long TenantId, ConnectionConfiguration connectionConfiguration)
        {
            var logger = new Logger
            {
                TenantId = TenantId,
                LoggerGroupId = (long)LoggerGroup.Success,
                Message = "SearchCanvasEnrollments Err",
                LoggerTypeId = (long)LoggerType.Informational,
                Action = "Search_CanvasEnrollments",
                Source = "CanvasEnrollmentRepositoryEF",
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
                    // AddMonths(0) leaves the value unchanged, so enddate is the current local
                    // date and time.
                    var enddate = DateTime.Now.AddMonths(0);
                    var enrolls = db.CanvasEnrollments
                        .Where(s => s.TenantId == TenantId
                                && s.Status == (int)EntityStatus.Active
                                && s.FinalGradeCutOffDate.Day == enddate.Day
                                && s.FinalGradeCutOffDate.Month == enddate.Month
                                && s.FinalGradeCutOffDate.Year == enddate.Year
                                );
                    // Groups by course and sorts by course id. Three matching enrollments in
                    // course 7 and one in course 9 give two entries, (7, 7) and (9, 9), because id
                    // and CanvasCoursesId both take the group key.
                    var results = enrolls.GroupBy(c => c.CanvasCoursesId).OrderBy(c => c.Key)
                                    .Select(c => new CanvasActiveEnrollmentDto()
                                    {
                                        id = c.Key,
                                        CanvasCoursesId = c.FirstOrDefault().CanvasCoursesId,
                                    });                    
                    return results.ToList();
                }
            }
            catch (Exception ex)
            {
                logger.Message = ex.Message;
                logger.LoggerGroupId = (long)LoggerGroup.Failure;
            }
            _ILogger.Log(logger, connectionConfiguration);
            return null;
        }
    }
}
