/*
 * Generic per-entity data contract implemented by RepositoryService, where Add and Delete only
 * stage changes and Save persists them.
 */
using System.Collections.Generic;

namespace Providers.EF.GenericRepositories
{
    public interface IRepository<TEntity>
        where TEntity : class
    {
        List<TEntity> GetAll();

        TEntity GetById(object id);

        void Add(TEntity entity);

        void Save(TEntity entity);

        void Delete(TEntity entity);
    }
}
