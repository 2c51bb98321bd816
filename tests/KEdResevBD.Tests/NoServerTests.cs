/*
 * Checks KEdResev with no server behind it: any call before Set_Appserver throws a COMException,
 * while ProgramLogin to a port nobody listens on returns 0 and puts the port in its error text.
 */
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using KEdResevBD;
using Xunit;

namespace KEdResevBD.Tests
{
    public class NoServerTests
    {
        [Fact]
        public void CallBeforeSetAppserverIsComException()
        {
            KEdResev server = new KEdResev();
            object data;
            string error;
            Assert.Throws<COMException>(() => server.EjecutarSQL(new object[] { "select 1" }, out data, out error));
        }

        [Fact]
        public void ProgramLoginWithNoServerReturnsZeroAndTheText()
        {
            // Binding port 0 takes a free port, and stopping the listener leaves that port with
            // nothing listening.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            KEdResev server = new KEdResev();
            server.Set_Appserver("localhost", port.ToString());
            object dataOut;
            string error;
            int result = server.ProgramLogin(new object[] { "user", "password" }, out dataOut, out error);

            Assert.Equal(0, result);
            Assert.Contains(port.ToString(), error);
        }
    }
}
