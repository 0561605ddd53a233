/*
 * Checks that logging writes rows the logger repository reads back by tenant, and that disposed
 * contexts refuse further queries. The log test relies on GetLoggers returning only one tenant's
 * active rows, in the order they were written.
 */
using System;
using System.Linq;
using EntityModels;
using Providers.EF.Context;
using Providers.EF.Repositories;
using Xunit;

namespace Providers.Tests
{
    public class LoggerRepositoryTests
    {
        [Fact]
        public void LogWritesRowsThatGetLoggersReadsBackForTheTenantWhileTheyAreActive()
        {
            var db = TestDatabase.Create();
            var logger = new LoggerRepositoryEF();
            // Groups 1, 3 and 2 are written active, then a second group-1 row is written inactive.
            // The expected read keeps write order instead of sorting by group, and it drops the
            // inactive row.
            foreach (var (group, status) in new[] { (1L, 1), (3L, 1), (2L, 1), (1L, 0) })
            {
                Assert.True(logger.Log(new Logger { TenantId = 4, LoggerGroupId = group, LoggerTypeId = 1, Action = "Check", Source = "Test", Message = "group " + group, Status = status, CreatedDate = DateTime.Now }, db));
            }
            logger.Log(new Logger { TenantId = 5, LoggerGroupId = 1, LoggerTypeId = 1, Action = "Check", Source = "Test", Message = "other tenant", Status = 1, CreatedDate = DateTime.Now }, db);

            Assert.Equal(new[] { (1L, "group 1"), (3L, "group 3"), (2L, "group 2") }, logger.GetLoggers(4, db).Select(l => (l.LoggerGroupId, l.Message)));
        }

        [Fact]
        public void DisposingAContextReleasesIt()
        {
            var db = TestDatabase.Create();
            var logs = new loggerContext(db);
            var users = new userContext(db);
            var settings = new authenticationContext(db);
            // Disposing each context ends its use. The queries below must then throw
            // InvalidOperationException.
            using (logs) using (users) using (settings) { }

            Assert.Throws<InvalidOperationException>(() => logs.Loggers.Count());
            Assert.Throws<InvalidOperationException>(() => users.Users.Count());
            Assert.Throws<InvalidOperationException>(() => settings.CanvasOAuth2Configurations.Count());
        }
    }
}
