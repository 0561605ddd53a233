/*
 * Checks three helpers against SQLite. RepositoryService over DataContext adds, reads, lists and
 * deletes a CanvasUser in a file-backed database. EntityMapper.CopyDiff copies between two small
 * private classes, and DataMapper.MapData turns reader rows into Tenants. The first test prepares
 * the database file that DataContext opens by name; the third builds its own file through
 * TestDatabase.
 */
using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using EntityModels;
using Providers.EF.GenericRepositories;
using Providers.SP.Helper;
using Xunit;

namespace Providers.Tests
{
    public class GenericRepositoryTests
    {
        [Fact]
        public void RepositoryServiceAddsGetsListsAndDeletesThroughDataContext()
        {
            // The file takes DataContext's full type name, the bare name that
            // SQLiteConfiguration.CreateConnection opens as a file path because it contains no
            // '='.
            string file = typeof(DataContext).FullName;
            File.Delete(file);
            TestDatabase.Run(file, TestDatabase.Schema);
            var user = new CanvasUser { TenantId = 1, telreLiaUserSid = "SID-Ann", Status = 1, CreatedDate = DateTime.Now };

            var repository = new RepositoryService<CanvasUser>(new DataContext());
            repository.Add(user);
            repository.Save(user);
            // Each check uses a new DataContext, so the row is read back from the file rather than
            // from the first context's tracked entity.
            Assert.Equal("SID-Ann", new RepositoryService<CanvasUser>(new DataContext()).GetById(user.Id).telreLiaUserSid);
            Assert.Equal(new[] { user.Id }, new RepositoryService<CanvasUser>(new DataContext()).GetAll().Select(u => u.Id));

            repository.Delete(user);
            repository.Save(user);
            Assert.Empty(new RepositoryService<CanvasUser>(new DataContext()).GetAll());
        }

        private class Source
        {
            public string Name { get; set; }
            public int Count { get; set; }
            public string Extra { get; set; }
        }

        private class Target
        {
            public string Name { get; set; }
            public long Count { get; set; }
            public string Kept { get; set; }
        }

        [Fact]
        public void CopyDiffCopiesOnlySameNamedSameTypedProperties()
        {
            var target = new EntityMapper<Source, Target>().CopyDiff(new Source { Name = "new", Count = 5, Extra = "x" }, new Target { Name = "old", Count = 2, Kept = "kept" });

            // Name has the same name and type on both classes, so it becomes new. Count is int on
            // Source but long on Target, so 2 stays. Kept has no source and Extra no target.
            Assert.Equal(("new", 2L, "kept"), (target.Name, target.Count, target.Kept));
        }

        [Fact]
        public void MapDataMatchesColumnsToPropertiesWhateverTheirCaseAndClosesTheReader()
        {
            var db = TestDatabase.Create();
            TestDatabase.Run(db.DatabaseFile, "INSERT INTO Tenants (TenantId, Name, CustomerId, Status, CreatedDate) VALUES (1, 'North', '1001', 1, '2026-01-01 00:00:00')");
            using (var connection = new SQLiteConnection("Data Source=" + db.DatabaseFile))
            {
                connection.Open();
                var reader = new SQLiteCommand("SELECT Id AS id, Name AS NAME, CustomerId AS Unmapped, Status FROM Tenants", connection).ExecuteReader();

                Tenant tenant = Assert.Single(new DataMapper().MapData<Tenant>(reader));

                Assert.Equal((1L, "North", null, 0), (tenant.Id, tenant.Name, tenant.CustomerId, tenant.Status));
                Assert.True(reader.IsClosed);
            }
        }
    }
}
