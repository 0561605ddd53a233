/*
 * Exercises the sub-account repository on a fresh test database. It covers add, find, lookup by
 * department within a tenant, search, save, delete and the failure paths. Log checks pair each
 * action with 1 for success, 3 for a missing record or 2 for a failed database call.
 */
using System;
using System.Linq;
using EntityModels;
using Providers.EF.Repositories;
using Xunit;

namespace Providers.Tests
{
    public class CanvasSubAccountRepositoryTests
    {
        private readonly CanvasSubAccountRepositoryEF repository = new CanvasSubAccountRepositoryEF(new LoggerRepositoryEF());

        [Fact]
        public void AddFindGetByDepartmentSearchSaveAndDeleteASubAccount()
        {
            var db = TestDatabase.Create();
            // Department 30 is added under two tenants and department 40 under tenant 1. Lookups
            // therefore have to keep tenant and department apart.
            long id = repository.Add(new CanvasSubAccount { TenantId = 1, escWorksDepartmentId = 30, Status = 1, CreatedDate = DateTime.Now }, db);
            long other = repository.Add(new CanvasSubAccount { TenantId = 2, escWorksDepartmentId = 30, Status = 1, CreatedDate = DateTime.Now }, db);
            repository.Add(new CanvasSubAccount { TenantId = 1, escWorksDepartmentId = 40, Status = 1, CreatedDate = DateTime.Now }, db);

            Assert.Equal(30, repository.FindCanvasSubAccount(id, db).escWorksDepartmentId);
            // The lookup returns tenant 2's department 30, not tenant 1's.
            Assert.Equal(other, repository.GetCanvasSubAccountsByDepartmentId(2, 30, db).Id);
            Assert.Null(repository.GetCanvasSubAccountsByDepartmentId(1, 31, db));
            // "3" matches department 30 but not 40, and only within tenant 1.
            Assert.Equal(new[] { id }, repository.Search(1, "3", db).Select(s => s.Id));
            // The list holds both of tenant 1's sub-accounts, whatever their department.
            Assert.Equal(2, repository.GetCanvasSubAccounts(1, db).Count);

            Assert.True(repository.Save(new CanvasSubAccount { Id = id, TenantId = 1, Status = 0 }, db));
            // After Save sets status 0, the department lookup skips the row and returns null.
            Assert.Null(repository.GetCanvasSubAccountsByDepartmentId(1, 30, db));

            Assert.True(repository.Delete(new EntityBase { Id = id }, db));
            Assert.Null(repository.FindCanvasSubAccount(id, db));
            TestDatabase.AssertLog(db, ("Add_CanvasSubAccount", 1), ("Add_CanvasSubAccount", 1), ("Add_CanvasSubAccount", 1), ("Save_CanvasSubAccount", 1), ("Delete_CanvasSubAccount", 1));
        }

        [Fact]
        public void MissingRecordsRefusedAddsAndFailedReadsAreLogged()
        {
            var db = TestDatabase.Create();
            Assert.False(repository.Save(new CanvasSubAccount { Id = 9 }, db));
            Assert.False(repository.Delete(new EntityBase { Id = 9 }, db));
            TestDatabase.AssertLog(db, ("Save_CanvasSubAccount", 3), ("Delete_CanvasSubAccount", 3));

            var broken = TestDatabase.CreateLoggerOnly();
            Assert.Equal(-1, repository.Add(new CanvasSubAccount(), broken));
            Assert.Null(repository.GetCanvasSubAccounts(1, broken));
            Assert.Null(repository.GetCanvasSubAccountsByDepartmentId(1, 1, broken));
            // Even an empty search text reaches the database and fails there.
            Assert.Null(repository.Search(1, "", broken));
            Assert.Null(repository.FindCanvasSubAccount(1, broken));
            TestDatabase.AssertLog(broken, ("Add_CanvasSubAccount", 2), ("Get_CanvasSubAccounts", 2), ("Get_CanvasSubAccounts", 2), ("Search_CanvasSubAccounts", 2), ("Find_CanvasSubAccount", 2));
            Assert.Contains("no such table: CanvasSubAccounts", new LoggerRepositoryEF().GetLoggers(0, broken)[0].Message);
        }
    }
}
