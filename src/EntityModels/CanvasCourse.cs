using System;

namespace EntityModels
{
    /// <summary>
    /// A course, tied to its enrollments through the session id.
    /// </summary>
    public class CanvasCourse : EntityBase
    {
        public long CanvasCoursesId { get; set; }
        public string telreLiaSessionId { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public DateTime FinalGradeCutOffDate { get; set; }
    }
}
