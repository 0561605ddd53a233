/*
 * Exercises the user access token repository on a fresh test database. It covers add, find,
 * lookups by user SID and by customer, search, a token refresh through Save, delete and the
 * failure paths. Several rows share a customer and user SID, so the lookups must return the newest
 * one. One lookup takes its customer from the connection configuration rather than from an
 * argument. Log checks pair each action with 1 for success, 3 for a missing record or 2 for a
 * failed database call.
 */
using System;
using System.Linq;
using EntityModels;
using Providers.EF.Repositories;
using Xunit;

namespace Providers.Tests
{
    public class CanvasUserAccessTokenConfigurationRepositoryTests
    {
        private readonly CanvasUserAccessTokenConfigurationRepositoryEF repository = new CanvasUserAccessTokenConfigurationRepositoryEF(new LoggerRepositoryEF());

        /// <summary>
        /// Adds an active tenant-1 token row for the customer and user SID and returns the new id.
        /// </summary>
        private long Add(ConnectionConfiguration db, string customerId, string userSid, string token)
        {
            return repository.Add(new CanvasUserAccessTokenConfiguration { TenantId = 1, CustomerId = customerId, telreLiaUserSid = userSid, access_token = token, Status = 1, CreatedDate = DateTime.Now }, db);
        }

        [Fact]
        public void AddFindGetNewestSearchSaveAndDeleteAToken()
        {
            var db = TestDatabase.Create();
            long first = Add(db, "1001", "SID-Ann", "token-one");
            long newest = Add(db, "1001", "SID-Ann", "token-two");
            long other = Add(db, "1002", "SID-Bob", "token-three");
            // This tenant-2 row has the same customer and SID, to show that the lookups below stay
            // within tenant 1.
            repository.Add(new CanvasUserAccessTokenConfiguration { TenantId = 2, CustomerId = "1001", telreLiaUserSid = "SID-Ann", access_token = "token-four", Status = 1, CreatedDate = DateTime.Now }, db);

            Assert.Equal("token-one", repository.FindCanvasUserAccessTokenConfiguration(first, db).access_token);
            // Two tenant-1 rows share this SID, and the one added later is returned.
            Assert.Equal(newest, repository.GetCanvasUserAccessTokenConfigurationsBytelreLiaUserSid(1, "SID-Ann", db).Id);
            // No customer argument is passed. With the default test configuration, the lookup
            // returns the newest row for customer 1001.
            Assert.Equal(newest, repository.GetCanvasUserAccessTokenConfigurationsByCustomerId(1, db).Id);
            // A configuration with CustomerId 1002 on the same database file switches the lookup
            // to the other customer.
            Assert.Equal(other, repository.GetCanvasUserAccessTokenConfigurationsByCustomerId(1, new ConnectionConfiguration { CustomerId = "1002", DatabaseFile = db.DatabaseFile }).Id);
            // "-t" occurs in token-two and token-three but not in token-one. Tenant 2's row is
            // outside the search.
            Assert.Equal(new[] { newest, other }, repository.Search(1, "-t", db).Select(t => t.Id));
            Assert.Equal(3, repository.GetCanvasUserAccessTokenConfigurations(1, db).Count);

            // Sets every token field plus a different customer id, to check which columns Save
            // writes.
            var refreshed = new CanvasUserAccessTokenConfiguration { Id = first, TenantId = 1, CustomerId = "ignored", CanvasUserId = 40, telreLiaUserSid = "SID-Ann", TenantSid = "T-1", TenantName = "North", access_token = "a-new", refresh_token = "r-new", token_type = "Bearer", expires_in = 3600, last_refresh_time = new DateTime(2026, 5, 1), expires_in_time = new DateTime(2026, 5, 1, 1, 0, 0), Status = 1 };
            Assert.True(repository.Save(refreshed, db));
            var saved = repository.FindCanvasUserAccessTokenConfiguration(first, db);
            // All token and identity fields take the new values, but the customer id stays 1001,
            // so Save does not write CustomerId.
            Assert.Equal((40L, "T-1", "North", "a-new", "r-new", "Bearer", 3600L, refreshed.last_refresh_time, refreshed.expires_in_time, "1001"),
                (saved.CanvasUserId, saved.TenantSid, saved.TenantName, saved.access_token, saved.refresh_token, saved.token_type, saved.expires_in, saved.last_refresh_time, saved.expires_in_time, saved.CustomerId));

            Assert.True(repository.Delete(new EntityBase { Id = first }, db));
            Assert.Null(repository.FindCanvasUserAccessTokenConfiguration(first, db));
            TestDatabase.AssertLog(db, ("Add_CanvasUserAccessTokenConfiguration", 1), ("Add_CanvasUserAccessTokenConfiguration", 1), ("Add_CanvasUserAccessTokenConfiguration", 1), ("Add_CanvasUserAccessTokenConfiguration", 1), ("Save_CanvasUserAccessTokenConfiguration", 1), ("Delete_CanvasUserAccessTokenConfiguration", 1));
        }

        [Fact]
        public void MissingRecordsRefusedAddsAndFailedReadsAreLogged()
        {
            var db = TestDatabase.Create();
            Assert.False(repository.Save(new CanvasUserAccessTokenConfiguration { Id = 9 }, db));
            Assert.False(repository.Delete(new EntityBase { Id = 9 }, db));
            TestDatabase.AssertLog(db, ("Save_CanvasUserAccessTokenConfiguration", 3), ("Delete_CanvasUserAccessTokenConfiguration", 3));

            var broken = TestDatabase.CreateLoggerOnly();
            Assert.Equal(-1, repository.Add(new CanvasUserAccessTokenConfiguration(), broken));
            Assert.Null(repository.GetCanvasUserAccessTokenConfigurations(1, broken));
            Assert.Null(repository.GetCanvasUserAccessTokenConfigurationsBytelreLiaUserSid(1, "a", broken));
            // The customer lookup fails here too and is logged under the get action.
            Assert.Null(repository.GetCanvasUserAccessTokenConfigurationsByCustomerId(1, broken));
            Assert.Null(repository.Search(1, "a", broken));
            Assert.Null(repository.FindCanvasUserAccessTokenConfiguration(1, broken));
            TestDatabase.AssertLog(broken, ("Add_CanvasUserAccessTokenConfiguration", 2), ("Get_CanvasUserAccessTokenConfigurations", 2), ("Get_CanvasUserAccessTokenConfigurations", 2), ("Get_CanvasUserAccessTokenConfigurations", 2), ("Search_CanvasUserAccessTokenConfigurations", 2), ("Find_CanvasUserAccessTokenConfiguration", 2));
            Assert.Contains("no such table: CanvasUserAccessTokenConfigurations", new LoggerRepositoryEF().GetLoggers(0, broken)[0].Message);
        }
    }
}
