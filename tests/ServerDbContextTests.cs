/*
 * Checks the database context's own behavior on a fresh database: audit stamps written on save,
 * how a validation failure is reported, and that the schema has a table for every DbSet.
 * TimestampProvider supplies the time used for the stamps, so the tests can pass fixed times and
 * compare them exactly.
 */
using System;
using System.Data.Entity.Validation;
using System.Linq;
using lorvaVex.Facade.UI.Web.SS.Models.DBContext;
using lorvaVex.Facade.UI.Web.SS.Models.Models;
using Xunit;

namespace lorvaVex.Facade.UI.Web.SS.Tests
{
    [Collection("Database")]
    public class ServerDbContextTests
    {
        public ServerDbContextTests() { TestDatabase.Fresh(); }

        [Fact]
        public void StampsCreationOnAddAndModificationOnEdit()
        {
            // Fixed times, one day apart, let the creation and modification stamps be told apart.
            var created = new DateTime(2026, 1, 2, 3, 4, 5);
            var modified = created.AddDays(1);
            int id;
            using (var context = new ServerDbContext { TimestampProvider = () => created })
            {
                var box = new BoxConditions { Name = "Sealed", Enable = true };
                context.BoxConditions.Add(box);
                context.SaveChanges();
                id = box.Id;
            }
            using (var context = new ServerDbContext { TimestampProvider = () => modified })
            {
                var box = context.BoxConditions.Single(b => b.Id == id);
                box.Description = "changed";
                // The asynchronous save also stamps the modification.
                context.SaveChangesAsync().Wait();
            }
            using (var context = new ServerDbContext())
            {
                var box = context.BoxConditions.Single(b => b.Id == id);
                // The creation stamp survives the later edit. With no signed-in user the user
                // fields read Anonymous.
                Assert.Equal(created, box.SystemFields.CreationDate);
                Assert.Equal("Anonymous", box.SystemFields.CreationUser);
                Assert.Equal(modified, box.SystemFields.ModificationDate);
                Assert.Equal("Anonymous", box.SystemFields.ModificationUser);
            }
        }

        [Fact]
        public void RewrapsValidationFailureWithPropertyName()
        {
            using (var context = new ServerDbContext())
            {
                // A null Name fails validation when saving.
                context.BoxConditions.Add(new BoxConditions { Name = null, Enable = true });
                var error = Assert.Throws<DbEntityValidationException>(() => context.SaveChanges());
                // The rethrown exception names the entity and lists each failing property as "-
                // Name : " followed by its message.
                Assert.Contains("BoxConditions failed validation", error.Message);
                Assert.Contains("- Name : ", error.Message);
                // The failed save writes no row.
                Assert.Equal(0, context.Database.SqlQuery<int>("SELECT COUNT(*) FROM BoxConditions").Single());
            }
        }

        [Fact]
        public void EveryTableOfTheModelIsInTheSchema()
        {
            using (var context = new ServerDbContext())
            {
                // Enumerating each DbSet queries its table, so a table missing from the schema
                // would throw here.
                foreach (var set in typeof(ServerDbContext).GetProperties().Where(p => p.PropertyType.IsGenericType && p.PropertyType.GetGenericTypeDefinition() == typeof(System.Data.Entity.DbSet<>)))
                    Assert.NotNull(((System.Collections.IEnumerable)set.GetValue(context)).Cast<object>().ToList());
                // The schema script seeds 12 order statuses, and warehouse 2 is named VelvoNo.
                Assert.Equal(12, context.OrderStatus.Count());
                Assert.Equal("VelvoNo", context.Warehouse.Single(w => w.Id == 2).Name);
            }
        }
    }
}
