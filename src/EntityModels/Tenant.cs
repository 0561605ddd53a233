namespace EntityModels
{
    /// <summary>
    /// A customer of the platform, found by its customer id.
    /// </summary>
    public class Tenant : EntityBase
    {
        public string Name { get; set; }
        public string CustomerId { get; set; }
    }
}
