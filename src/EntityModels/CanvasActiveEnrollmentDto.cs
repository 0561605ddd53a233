namespace EntityModels
{
    /// <summary>
    /// One course among active records, as the grouped queries project it.
    /// </summary>
    public class CanvasActiveEnrollmentDto
    {
        public long id { get; set; }
        public long CanvasCoursesId { get; set; }
    }
}
