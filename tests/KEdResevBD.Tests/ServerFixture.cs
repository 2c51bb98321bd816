using System.IO;
using KEdResevBD;
using Xunit;

namespace KEdResevBD.Tests
{
    /// <summary>
    /// Starts the stand-in application server in this process on a free loopback port.
    /// </summary>
    public class ServerFixture
    {
        public StringWriter Log = new StringWriter();
        public int Port;

        public ServerFixture() : this(600)
        {
        }

        internal ServerFixture(int idleSeconds)
        {
            Port = AppServer.Server.Start(0, idleSeconds, Log);
        }

        /// <summary>
        /// A KEdResev as a caller uses it: Set_Appserver, not yet logged in.
        /// </summary>
        public KEdResev Create()
        {
            KEdResev server = new KEdResev();
            server.Set_Appserver("localhost", Port.ToString());
            return server;
        }

        /// <summary>
        /// A KEdResev after Set_Appserver and ProgramLogin.
        /// </summary>
        public KEdResev Connect()
        {
            KEdResev server = Create();
            object dataOut;
            string error;
            Assert.Equal(0, server.ProgramLogin(new object[] { "user", "password" }, out dataOut, out error));
            return server;
        }
    }
}
