namespace EntityModels
{
    /// <summary>
    /// A course that has active enrollments.
    /// </summary>
    public class CanvasActiveEnrollmentCourse : EntityBase
    {
        public long CanvasCoursesId { get; set; }
    }
}
