namespace EntityModels
{
    /// <summary>
    /// One log row: the outcome of one repository call.
    /// </summary>
    public class Logger : EntityBase
    {
        public long LoggerGroupId { get; set; }
        public long LoggerTypeId { get; set; }
        public string Action { get; set; }
        public string Source { get; set; }
        public string Message { get; set; }
    }
}
