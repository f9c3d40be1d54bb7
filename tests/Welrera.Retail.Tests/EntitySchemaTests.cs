/*
 * Writes the entity classes into fresh databases built from TestDb.Create through Dapper.Contrib,
 * to prove that their attributes match real tables and columns. Each test opens its own connection
 * rather than going through DbCreator. One test round-trips a StoreEntity, one inserts a default
 * instance of every [Table] type found by reflection in the entity assembly, and one checks the
 * values the schema supplies for columns the entities never write.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Reflection;
using Dapper;
using Dapper.Contrib.Extensions;
using Welrera.Retail.Entity;
using Xunit;

namespace Welrera.Retail.Tests
{
    /// <summary>
    /// The local row entities against the database made from BFRetailInit.sql, through the Dapper.Contrib stand-in.
    /// </summary>
    public class EntitySchemaTests
    {
        [Fact]
        public void StoreRowRoundTripsByItsAttributes()
        {
            using (IDbConnection conn = new SQLiteConnection(TestDb.Create()))
            {
                conn.Open();
                var store = new StoreEntity { ID = "18446744073709551615", CompanyID = "7", StoreName = "一店", ShortcutName = "yd", ModifiedTime = new DateTime(2020, 1, 2) };
                conn.Insert(store);

                // [Table] names BF_Store, the [ExplicitKey] ID is written as given, [Write(false)] ShortcutName is not.
                Assert.Equal(1, conn.ExecuteScalar<int>("select count(*) from BF_Store where ID='18446744073709551615'"));
                var read = conn.Get<StoreEntity>("18446744073709551615");
                Assert.Equal("一店", read.StoreName);
                Assert.Null(read.ShortcutName);
                // The DateTime must read back unchanged through SQLite.
                Assert.Equal(new DateTime(2020, 1, 2), read.ModifiedTime);

                read.StoreName = "二店";
                Assert.True(conn.Update(read));
                // Update matches on the explicit key and writes the changed name.
                Assert.Equal("二店", conn.Get<StoreEntity>(store.ID).StoreName);
            }
        }

        [Fact]
        public void EveryTableEntityInsertsIntoItsTable()
        {
            // The generic Insert is fetched once and closed over each type at run time, because
            // the types are only known through reflection.
            var insert = typeof(SqlMapperExtensions).GetMethod("Insert");
            var tables = typeof(StoreEntity).Assembly.GetTypes()
                .Where(t => t.GetCustomAttributes(typeof(TableAttribute), false).Any())
                .ToList();
            // The lower bound keeps the loop from passing vacuously if the scan finds nothing.
            Assert.True(tables.Count > 40);
            using (IDbConnection conn = new SQLiteConnection(TestDb.Create()))
            {
                conn.Open();
                foreach (var type in tables)
                {
                    // The table name comes from the same attribute Insert uses, so the counts read
                    // the table the insert targets.
                    var name = ((TableAttribute)type.GetCustomAttributes(typeof(TableAttribute), false)[0]).Name;
                    int before = conn.ExecuteScalar<int>("select count(*) from " + name);
                    try
                    {
                        // A default instance leaves every property unset, so every written column
                        // must accept that value. The argument array holds the connection, the
                        // entity, no transaction and no timeout.
                        insert.MakeGenericMethod(type).Invoke(null, new[] { conn, Activator.CreateInstance(type), null, null });
                    }
                    catch (TargetInvocationException ex)
                    {
                        // Reflection wraps failures in TargetInvocationException; rethrowing with
                        // the type and table names points straight at the mapping that failed.
                        throw new Exception(type.Name + " → " + name + ": " + ex.InnerException.Message, ex.InnerException);
                    }
                    Assert.Equal(before + 1, conn.ExecuteScalar<int>("select count(*) from " + name));
                }
            }
        }

        [Fact]
        public void ColumnsOnlySqlWritesStartAtZeroForNewRows()
        {
            using (IDbConnection conn = new SQLiteConnection(TestDb.Create()))
            {
                conn.Open();
                // Only the listed properties are set; the checks below read columns these entities
                // do not write, so their values come from the schema.
                conn.Insert(new CustomerEntity { ID = "1", CompanyID = "7", NeedUpload = true });
                conn.Insert(new PromotionNdxEntity { Vchcode = "9", CompanyID = "7" });
                conn.Insert(new POSEntity { ID = "3", CompanyID = "7", StoreID = "2" });

                // The upload queue and the promotion and till reads filter on columns no entity writes.
                Assert.Equal(1, conn.ExecuteScalar<int>("select count(*) from BF_Customer where needupload=1 and retrycount<5"));
                Assert.Equal(1, conn.ExecuteScalar<int>("select count(*) from BF_Promotionndx where Stoped=0"));
                // A new till starts with IsSelfSale at 0.
                Assert.Equal(0, conn.ExecuteScalar<int>("select IsSelfSale from BF_POS where ID='3'"));
            }
        }
    }
}
