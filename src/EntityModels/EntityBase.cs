using System;

namespace EntityModels
{
    /// <summary>
    /// Columns that every stored record carries; Delete takes one to name the row to remove.
    /// </summary>
    public class EntityBase
    {
        public long Id { get; set; }
        public long TenantId { get; set; }
        public int Status { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        public string ModifiedBy { get; set; }
        public DateTime? ModifiedDate { get; set; }
    }
}
