/*
 * Covers the session life of a KEdResev: a refused login followed by a good one on the same
 * object, calls after the server has dropped idle sessions, and calls after Dispose.
 */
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
            KEdResev server = fixture.Create();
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
            // This server of its own has a one-second idle limit, so the two-second sleep lets it
            // close all three sessions.
            ServerFixture idle = new ServerFixture(1);
            KEdResev records = idle.Connect(), sql = idle.Connect(), generic = idle.Connect();
            Thread.Sleep(2000);

            int count;
            object data, param = System.DBNull.Value, owner = null;
            string error;
            // After the drop, AS_GetRecords and EjecutarSQL still succeed, while Generic fails
            // with a message containing "inactividad". The fresh database has no tables, hence a
            // count of 0.
            records.AS_GetRecords("sqlite_master", -1, out count, 0, null, ref param, ref owner);
            Assert.Equal(0, count);
            Assert.Equal(0, sql.EjecutarSQL(new object[] { "select 1" }, out data, out error));
            COMException ex = Assert.Throws<COMException>(() => generic.Generic(new object[] { 1 }, out data));
            Assert.Contains("inactividad", ex.Message);
        }

        [Fact]
        public void DisposeThenCallIsComException()
        {
            KEdResev server = fixture.Connect();
            server.Dispose();
            // Once disposed, even a call with no arguments throws a COMException.
            Assert.Throws<COMException>(() => server.BuscarFechaServidor());
        }
    }
}
