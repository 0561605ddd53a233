/*
 * Generic repository over an IDbContext that reads the entity set from the context on every
 * access. Add and Delete only stage changes in the context; nothing reaches the database until
 * Save calls SaveChanges.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace Providers.EF.GenericRepositories
{
    public class RepositoryService<TEntity> : IRepository<TEntity> where TEntity : class
    {
        private IDbContext Context;

        IDbSet<TEntity> Entities
        {
            get { return Context.Set<TEntity>(); }
        }

        public RepositoryService(IDbContext context)
        {
            Context = context;
        }

        public List<TEntity> GetAll()
        {
            return Entities.ToList();
        }

        public TEntity GetById(object id)
        {
            // Find returns an entity the context already tracks without querying, otherwise loads
            // it by primary key, and returns null if none exists.
            return Entities.Find(id);
        }

        public void Add(TEntity entity)
        {
            Entities.Add(entity);
        }

        public void Save(TEntity entity)
        {
            // The entity is only null-checked; SaveChanges commits every pending change in the
            // context, not just this one.
            if (entity == null) throw new ArgumentNullException("entity");
            Context.SaveChanges();
        }

        public void Delete(TEntity entity)
        {
            Entities.Remove(entity);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (Context != null)
                {
                    Context.Dispose();
                    // After disposal, Entities and Save throw NullReferenceException.
                    Context = null;
                }
            }
        }

    }
}
