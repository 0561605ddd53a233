namespace EntityModels
{
    /// <summary>
    /// Names the tenant's database that a repository call runs against.
    /// </summary>
    public class ConnectionConfiguration
    {
        public string CustomerId { get; set; }
        public string DatabaseFile { get; set; }
    }
}
