using System;

namespace EntityModels
{
    /// <summary>
    /// An enrollment in a course, with the cutoff date its final grade is due by.
    /// </summary>
    public class CanvasEnrollment : EntityBase
    {
        public long CanvasCoursesId { get; set; }
        public string escWorksSessionId { get; set; }
        public DateTime FinalGradeCutOffDate { get; set; }
    }
}
