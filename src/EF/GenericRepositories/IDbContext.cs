/*
 * Minimal context contract that RepositoryService uses: typed entity sets, saving and disposal.
 */
using System.Data.Entity;

namespace Providers.EF.GenericRepositories
{
    public interface IDbContext
    {
        System.Data.Entity.IDbSet<TEntity> Set<TEntity>() where TEntity : class;

        int SaveChanges();

        void Dispose();
    }
}
