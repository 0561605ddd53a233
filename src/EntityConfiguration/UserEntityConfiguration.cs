/*
 * Declares an empty Entity Framework mapping for CanvasUser, so the default conventions apply.
 */
using EntityModels;
using System.Data.Entity.ModelConfiguration;

namespace Providers.EntityConfiguration
{
    public class UserEntityConfiguration : EntityTypeConfiguration<CanvasUser>
    {
        public UserEntityConfiguration()
        {
        }
    }
}
