using System.Runtime.InteropServices;
using System.Threading;
using KEdResevBD;
using Xunit;

namespace KEdResevBD.Tests
{
    /// <summary>
    /// Login, reconnect after the server dropped an idle session, and Dispose.
    /// </summary>
    public class SessionTests : IClassFixture<ServerFixture>
    {
        private ServerFixture fixture;

        public SessionTests(ServerFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void ProgramLogin()
        {
            KEdResev server = new KEdResev();
            server.Set_Appserver("localhost", fixture.Port.ToString());
            object data;
            string error;
            Assert.Equal(1, server.ProgramLogin(new object[] { "user", "" }, out data, out error));
            Assert.Contains("password", error);
            Assert.Equal(0, server.ProgramLogin(new object[] { "user", "password" }, out data, out error));
            Assert.Equal(new object[] { "user" }, data);
        }

        [Fact]
        public void ReconnectAfterIdleSessionWasDropped()
        {
            KEdResev server = new ServerFixture(1).Connect();
            object data;
            string error;
            Assert.Equal(0, server.EjecutarSQL(new object[] { "create table stock (id integer)" }, out data, out error));

            Thread.Sleep(2000);
            int count;
            object param = System.DBNull.Value, owner = null;
            server.AS_GetRecords("stock", -1, out count, 0, null, ref param, ref owner);
            Assert.Equal(0, count);

            Thread.Sleep(2000);
            Assert.Equal(0, server.EjecutarSQL(new object[] { "select * from stock" }, out data, out error));

            Thread.Sleep(2000);
            COMException ex = Assert.Throws<COMException>(() => server.Generic(new object[] { 1 }, out data));
            Assert.Contains("inactividad", ex.Message);
        }

        [Fact]
        public void DisposeThenCallIsComException()
        {
            KEdResev server = fixture.Connect();
            server.Dispose();
            Assert.Throws<COMException>(() => server.BuscarFechaServidor());
        }
    }
}
