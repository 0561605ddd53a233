using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using EntityModels;


namespace Providers.EF.Context
{
    /// <summary>
    /// When the appContext model no longer matches the database, the whole database is dropped and
    /// recreated, which loses all data. It applies only where this initializer is registered.
    /// </summary>
    public class DatabaseInitializer:
    DropCreateDatabaseIfModelChanges<appContext>
    {
        /// <summary>
        /// Used this DBContext as the initial database does not exist to create the model
        /// </summary>
        /// <param name="context">App database context</param>
        protected override void Seed(appContext context)
        {
            // No seed rows are added, so a recreated database starts empty.
            base.Seed(context);
        }
    }
}
