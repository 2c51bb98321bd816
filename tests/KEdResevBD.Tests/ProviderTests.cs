using System;
using KEdResevBD;
using Xunit;

namespace KEdResevBD.Tests
{
    /// <summary>
    /// The AS_ calls that KEdResev relays for Midas.IAppServer.
    /// </summary>
    public class ProviderTests : IClassFixture<ServerFixture>
    {
        private KEdResev server;

        public ProviderTests(ServerFixture fixture)
        {
            server = fixture.Connect();
        }

        private void Create(string table)
        {
            object data;
            string error;
            Assert.Equal(0, server.EjecutarSQL(new object[] { "create table " + table + " (id integer, name text)" }, out data, out error));
        }

        [Fact]
        public void ApplyUpdatesThenGetRecords()
        {
            Create("clients");
            object owner = null;
            int errors;
            Assert.Equal(DBNull.Value, server.AS_ApplyUpdates("clients", new object[] { new object[] { 1, "Ana" }, new object[] { 2, "Luis" } }, 0, out errors, ref owner));
            Assert.Equal(0, errors);

            int count;
            object param = DBNull.Value;
            // A Count of -1 means no limit, so every row comes back.
            object all = server.AS_GetRecords("clients", -1, out count, 0, null, ref param, ref owner);
            Assert.Equal(2, count);
            // SQLite gives integer columns back as long, hence 2L.
            Assert.Equal(new object[] { 2L, "Luis" }, ((object[])all)[1]);

            param = 2;
            // The value 2 binds as @p1 in the given command text.
            object one = server.AS_GetRecords("clients", -1, out count, 0, "select name from clients where id = @p1", ref param, ref owner);
            Assert.Equal(new object[] { new object[] { "Luis" } }, one);
            Assert.Equal("", param);
        }

        [Fact]
        public void ProviderNamesParamsAndRow()
        {
            Create("products");
            object owner = null;
            object param = new object[] { 7, "Pen" };
            server.AS_Execute("products", "insert into products values (@p1, @p2)", ref param, ref owner);

            Assert.Contains("products", (object[])server.AS_GetProviderNames());
            Assert.Equal(new object[] { "id", "name" }, server.AS_GetParams("products", ref owner));
            // Row 1 is the rowid of the first row inserted into the new table.
            Assert.Equal(new object[] { 7L, "Pen" }, server.AS_RowRequest("products", 1, 0, ref owner));
        }

        [Fact]
        public void DataRequestSendsDBNullAsEmptyString()
        {
            // DBNull.Value sent as Data is echoed back as a one-element array holding an empty
            // string.
            Assert.Equal(new object[] { "" }, server.AS_DataRequest("any", DBNull.Value));
        }
    }
}
