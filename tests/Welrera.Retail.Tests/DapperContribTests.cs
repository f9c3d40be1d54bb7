/*
 * Checks the Dapper.Contrib extension calls the DAL classes depend on, against a throwaway
 * in-memory SQLite database whose two tables the test creates first. DemoEntity maps through
 * [Table] with a key the caller sets, and Note relies on the default name and a key the database
 * assigns.
 */
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using Dapper;
using Dapper.Contrib.Extensions;
using Xunit;

namespace Welrera.Retail.Tests
{
    /// <summary>
    /// The calls the DAL classes make on the Dapper.Contrib stand-in: lists, update, delete, delete-all, implicit key.
    /// </summary>
    public class DapperContribTests
    {
        /// <summary>
        /// [ExplicitKey] makes Insert write ID as given, and Get, Update and Delete match on it.
        /// </summary>
        [Table("BF_Demo")]
        public class DemoEntity
        {
            [ExplicitKey]
            public string ID { get; set; }

            public string Name { get; set; }
        }

        /// <summary>
        /// No [Table]: the table is the class name plus "s"; Id without [ExplicitKey] is made by the database.
        /// </summary>
        public class Note
        {
            public long Id { get; set; }

            public string Text { get; set; }
        }

        [Fact]
        public void ListsUpdateDeleteAndImplicitKey()
        {
            // A :memory: database lives only as long as this connection, so all the work stays
            // inside the using.
            using (System.Data.IDbConnection conn = new SQLiteConnection("Data Source=:memory:"))
            {
                conn.Open();
                conn.Execute("create table BF_Demo (ID TEXT PRIMARY KEY, Name TEXT); create table Notes (Id INTEGER PRIMARY KEY, Text TEXT)");

                // An empty list inserts nothing and returns 0.
                Assert.Equal(0, conn.Insert(new List<DemoEntity>()));
                conn.Insert(new List<DemoEntity> { new DemoEntity { ID = "1", Name = "a" }, new DemoEntity { ID = "2", Name = "b" } });
                Assert.True(conn.Update(new DemoEntity { ID = "2", Name = "c" }));
                // Updating a missing key returns false instead of inserting a row.
                Assert.False(conn.Update(new DemoEntity { ID = "3", Name = "x" }));
                Assert.Equal("c", conn.Get<DemoEntity>("2").Name);
                Assert.True(conn.Delete(new DemoEntity { ID = "1" }));
                Assert.Equal(new[] { "2" }, conn.Query<string>("select ID from BF_Demo").ToArray());
                conn.DeleteAll<DemoEntity>();
                Assert.Equal(0, conn.ExecuteScalar<int>("select count(*) from BF_Demo"));

                // Insert returns the key the row ended up with; whatever the first row gets, the
                // second must get the next value.
                long first = conn.Insert(new Note { Id = 99, Text = "x" });
                long second = conn.Insert(new Note { Text = "y" });
                Assert.True(first > 0 && second == first + 1);
                Assert.Equal("y", conn.Get<Note>(second).Text);
            }
        }
    }
}
