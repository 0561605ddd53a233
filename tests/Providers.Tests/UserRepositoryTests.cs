/*
 * Runs the EF user repository against a fresh test database. One test takes users through add,
 * lookup, search, save, listing and delete; the other checks refused changes to missing ids and
 * the fallback results when the user table is absent. Both tests check the log rows written, as
 * name and number pairs, in call order.
 */
using System;
using System.Linq;
using EntityModels;
using Providers.EF.Repositories;
using Xunit;

namespace Providers.Tests
{
    public class UserRepositoryTests
    {
        /// <summary>
        /// The repository is built with only a logger, and each call is given the database to work
        /// on.
        /// </summary>
        private readonly UserRepositoryEF repository = new UserRepositoryEF(new LoggerRepositoryEF());

        [Fact]
        public void AddFindSearchSaveListAndDeleteAUser()
        {
            var db = TestDatabase.Create();
            long id = repository.Add(new CanvasUser { TenantId = 1, CanvasUsersId = 40, email = "ann@example.org", telreLiaUserSid = "SID-Ann", Status = 1, CreatedDate = DateTime.Now }, db);
            repository.Add(new CanvasUser { TenantId = 2, telreLiaUserSid = "SID-Bob", Status = 1, CreatedDate = DateTime.Now }, db);

            Assert.Equal("ann@example.org", repository.FindUser(id, db).email);
            Assert.Equal(id, repository.FindUserBytelreLiaUserSid("SID-Ann", db).Id);
            // Search filters by tenant and matches SID text regardless of case, so "sid-a" finds
            // "SID-Ann" in tenant 1 but not Bob in tenant 2.
            Assert.Equal(new[] { id }, repository.Search(1, "sid-a", db).Select(u => u.Id));

            Assert.True(repository.Save(new CanvasUser { Id = id, TenantId = 2, Status = 1, email = "changed" }, db));
            Assert.Equal(new[] { "SID-Ann", "SID-Bob" }, repository.Search(2, "SID", db).Select(u => u.telreLiaUserSid));
            // As asserted here, Save moved Ann to tenant 2 but left her stored email unchanged.
            Assert.Equal("ann@example.org", repository.FindUser(id, db).email);
            Assert.Equal(2, repository.GetUsers(2, db).Count);
            Assert.Empty(repository.GetUsers(1, db));

            Assert.True(repository.Delete(new EntityBase { Id = id }, db));
            Assert.Null(repository.FindUser(id, db));
            TestDatabase.AssertLog(db, ("Add_User", 1), ("Add_User", 1), ("Save_User", 1), ("Delete_User", 1));
        }

        [Fact]
        public void MissingRecordsRefusedAddsAndFailedReadsAreLogged()
        {
            var db = TestDatabase.Create();
            Assert.False(repository.Save(new CanvasUser { Id = 9 }, db));
            Assert.False(repository.Delete(new EntityBase { Id = 9 }, db));
            // A missing id returns false and logs number 3, where success logs 1.
            TestDatabase.AssertLog(db, ("Save_User", 3), ("Delete_User", 3));

            var broken = TestDatabase.CreateLoggerOnly();
            // This database has no CanvasUsers table, so each call returns -1 or null and logs
            // number 2.
            Assert.Equal(-1, repository.Add(new CanvasUser(), broken));
            Assert.Null(repository.GetUsers(1, broken));
            Assert.Null(repository.Search(1, "a", broken));
            Assert.Null(repository.FindUser(1, broken));
            Assert.Null(repository.FindUserBytelreLiaUserSid("a", broken));
            TestDatabase.AssertLog(broken, ("Add_User", 2), ("Get_Users", 2), ("Search_Users", 2), ("Find_User", 2), ("Find_User", 2));
            Assert.Contains("no such table: CanvasUsers", new LoggerRepositoryEF().GetLoggers(0, broken)[0].Message);
        }
    }
}
