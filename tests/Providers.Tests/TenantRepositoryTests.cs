/*
 * Exercises the tenant repository on a fresh test database. It covers add, lookup by customer id,
 * find, search, list, save, delete and the failure paths. Every tenant read except Find skips
 * inactive tenants, which keeps the inactive second college out of the results. Log checks pair
 * each action with 1 for success, 3 for a missing record or 2 for a failed database call.
 */
using System;
using System.Linq;
using EntityModels;
using Providers.EF.Repositories;
using Xunit;

namespace Providers.Tests
{
    public class TenantRepositoryTests
    {
        private readonly TenantRepositoryEF repository = new TenantRepositoryEF(new LoggerRepositoryEF());

        [Fact]
        public void AddFindSearchSaveAndDeleteATenant()
        {
            var db = TestDatabase.Create();
            long id = repository.Add(new Tenant { Name = "North College", CustomerId = "1001", Status = 1, CreatedBy = "admin", CreatedDate = DateTime.Now }, db);
            repository.Add(new Tenant { Name = "South College", CustomerId = "1002", Status = 0, CreatedDate = DateTime.Now }, db);

            Assert.Equal("North College", repository.GetTenantsByCustomerId("1001", db).Name);
            // Customer 1002's tenant was added with status 0, so the lookup returns null.
            Assert.Null(repository.GetTenantsByCustomerId("1002", db));
            Assert.Equal("1001", repository.FindTenant(id, db).CustomerId);
            // Both names contain "College", but only the active tenant is returned. The list below
            // is filtered the same way.
            Assert.Equal(new[] { id }, repository.Search("College", db).Select(t => t.Id));
            Assert.Equal(new[] { id }, repository.GetTenants(db).Select(t => t.Id));

            // Save writes the status and the modifier but not the name, as the check of the old
            // name below shows.
            Assert.True(repository.Save(new Tenant { Id = id, Name = "Renamed", Status = 0, ModifiedBy = "editor" }, db));
            Tenant saved = repository.FindTenant(id, db);
            Assert.Equal((0, "editor", "North College"), (saved.Status, saved.ModifiedBy, saved.Name));

            Assert.True(repository.Delete(new EntityBase { Id = id }, db));
            Assert.Null(repository.FindTenant(id, db));
            TestDatabase.AssertLog(db, ("Add_Tenant", 1), ("Add_Tenant", 1), ("Save_Tenant", 1), ("Delete_Tenant", 1));
        }

        [Fact]
        public void MissingRecordsRefusedAddsAndFailedReadsAreLogged()
        {
            var db = TestDatabase.Create();
            Assert.False(repository.Save(new Tenant { Id = 9 }, db));
            Assert.False(repository.Delete(new EntityBase { Id = 9 }, db));
            TestDatabase.AssertLog(db, ("Save_Tenant", 3), ("Delete_Tenant", 3));

            var broken = TestDatabase.CreateLoggerOnly();
            Assert.Equal(-1, repository.Add(new Tenant(), broken));
            Assert.Null(repository.GetTenants(broken));
            Assert.Null(repository.GetTenantsByCustomerId("1001", broken));
            Assert.Null(repository.Search("a", broken));
            Assert.Null(repository.FindTenant(1, broken));
            TestDatabase.AssertLog(broken, ("Add_Tenant", 2), ("Get_Tenants", 2), ("Get_Tenants", 2), ("Search_Tenants", 2), ("Find_Tenant", 2));
            // Tenant failures are read back under tenant id -1, unlike the other repositories,
            // whose failures are read under tenant id 0.
            Assert.Contains("no such table: Tenants", new LoggerRepositoryEF().GetLoggers(-1, broken)[0].Message);
        }
    }
}
