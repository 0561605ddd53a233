namespace EntityModels
{
    /// <summary>
    /// A grade record for a course.
    /// </summary>
    public class CanvasGrade : EntityBase
    {
        public long CanvasCoursesId { get; set; }
    }
}
