namespace EntityModels
{
    /// <summary>
    /// A sub-account, found by its department id.
    /// </summary>
    public class CanvasSubAccount : EntityBase
    {
        public long escWorksDepartmentId { get; set; }
    }
}
