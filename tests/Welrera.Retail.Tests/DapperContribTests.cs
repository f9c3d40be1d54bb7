using System.Data.SQLite;
using Dapper;
using Dapper.Contrib.Extensions;
using Xunit;

namespace Welrera.Retail.Tests
{
    public class DapperContribTests
    {
        [Table("BF_Demo")]
        public class DemoEntity
        {
            [ExplicitKey]
            public string ID { get; set; }

            public string Name { get; set; }

            [Write(false)]
            public string NotWritten { get; set; }
        }

        [Fact]
        public void SqliteRuns()
        {
            using (var conn = new SQLiteConnection("Data Source=:memory:"))
            {
                conn.Open();
                conn.Execute("create table BF_Demo (ID TEXT PRIMARY KEY, Name TEXT)");
                Assert.True(conn.Insert(new DemoEntity { ID = "1", Name = "a", NotWritten = "x" }) > 0);
                Assert.Equal("a", conn.Get<DemoEntity>("1").Name);
                Assert.Null(conn.Get<DemoEntity>("2"));
            }
        }
    }
}
