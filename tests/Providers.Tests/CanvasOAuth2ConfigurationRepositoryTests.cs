/*
 * Exercises the OAuth2 configuration repository on a fresh test database. It covers add, find,
 * lookup by customer id, search, save, delete and the failure paths. The save step shows which
 * columns Save writes, and that the customer lookup only sees active rows. Log checks pair each
 * action with 1 for success, 3 for a missing record or 2 for a failed database call.
 */
using System;
using System.Linq;
using EntityModels;
using Providers.EF.Repositories;
using Xunit;

namespace Providers.Tests
{
    public class CanvasOAuth2ConfigurationRepositoryTests
    {
        private readonly CanvasOAuth2ConfigurationRepositoryEF repository = new CanvasOAuth2ConfigurationRepositoryEF(new LoggerRepositoryEF());

        [Fact]
        public void AddFindGetByCustomerSearchSaveAndDeleteASetting()
        {
            var db = TestDatabase.Create();
            long id = repository.Add(new CanvasOAuth2Configuration { TenantId = 1, customer_id = "1001", sub_domain = "north", Status = 1, CreatedDate = DateTime.Now }, db);
            repository.Add(new CanvasOAuth2Configuration { TenantId = 2, customer_id = "1002", sub_domain = "south", Status = 1, CreatedDate = DateTime.Now }, db);

            Assert.Equal("north", repository.FindCanvasOAuth2Configuration(id, db).sub_domain);
            Assert.Equal(id, repository.GetCanvasOAuth2ConfigurationsByCustomerId(1, "1001", db).Id);
            // Customer 1002 exists only under tenant 2, so the lookup under tenant 1 returns null.
            Assert.Null(repository.GetCanvasOAuth2ConfigurationsByCustomerId(1, "1002", db));
            // Search matches "nor" against the subdomain, within tenant 1 only.
            Assert.Equal(new[] { id }, repository.Search(1, "nor", db).Select(c => c.Id));
            Assert.Single(repository.GetCanvasOAuth2Configurations(1, db));

            // Save writes the status but not the subdomain. The "ignored" value is dropped and the
            // row becomes inactive.
            Assert.True(repository.Save(new CanvasOAuth2Configuration { Id = id, TenantId = 1, Status = 0, sub_domain = "ignored" }, db));
            // With status 0 the customer lookup no longer sees the row, while Find by id below
            // still does.
            Assert.Null(repository.GetCanvasOAuth2ConfigurationsByCustomerId(1, "1001", db));
            Assert.Equal("north", repository.FindCanvasOAuth2Configuration(id, db).sub_domain);

            Assert.True(repository.Delete(new EntityBase { Id = id }, db));
            Assert.Null(repository.FindCanvasOAuth2Configuration(id, db));
            TestDatabase.AssertLog(db, ("Add_CanvasOAuth2Configuration", 1), ("Add_CanvasOAuth2Configuration", 1), ("Save_CanvasOAuth2Configuration", 1), ("Delete_CanvasOAuth2Configuration", 1));
        }

        [Fact]
        public void MissingRecordsRefusedAddsAndFailedReadsAreLogged()
        {
            var db = TestDatabase.Create();
            Assert.False(repository.Save(new CanvasOAuth2Configuration { Id = 9 }, db));
            Assert.False(repository.Delete(new EntityBase { Id = 9 }, db));
            TestDatabase.AssertLog(db, ("Save_CanvasOAuth2Configuration", 3), ("Delete_CanvasOAuth2Configuration", 3));

            var broken = TestDatabase.CreateLoggerOnly();
            Assert.Equal(-1, repository.Add(new CanvasOAuth2Configuration(), broken));
            Assert.Null(repository.GetCanvasOAuth2Configurations(1, broken));
            Assert.Null(repository.GetCanvasOAuth2ConfigurationsByCustomerId(1, "1001", broken));
            Assert.Null(repository.Search(1, "a", broken));
            Assert.Null(repository.FindCanvasOAuth2Configuration(1, broken));
            TestDatabase.AssertLog(broken, ("Add_CanvasOAuth2Configuration", 2), ("Get_CanvasOAuth2Configurations", 2), ("Get_CanvasOAuth2Configurations", 2), ("Search_CanvasOAuth2Configurations", 2), ("Find_CanvasOAuth2Configuration", 2));
            // The first log row, read under tenant id 0, comes from the failed Add and carries the
            // database error.
            Assert.Contains("no such table: CanvasOAuth2Configurations", new LoggerRepositoryEF().GetLoggers(0, broken)[0].Message);
        }
    }
}
