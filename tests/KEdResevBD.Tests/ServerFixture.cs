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
        /// A KEdResev as a caller uses it: Set_Appserver, then ProgramLogin.
        /// </summary>
        public KEdResev Connect()
        {
            KEdResev server = new KEdResev();
            server.Set_Appserver("localhost", Port.ToString());
            object dataOut;
            string error;
            Assert.Equal(0, server.ProgramLogin(new object[] { "user", "password" }, out dataOut, out error));
            return server;
        }
    }
}
