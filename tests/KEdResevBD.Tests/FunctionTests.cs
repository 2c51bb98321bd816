using System;
using System.Runtime.InteropServices;
using KEdResevBD;
using Xunit;

namespace KEdResevBD.Tests
{
    /// <summary>
    /// The domain calls of IKEdResev.
    /// </summary>
    public class FunctionTests : IClassFixture<ServerFixture>
    {
        private ServerFixture fixture;
        private KEdResev server;

        public FunctionTests(ServerFixture fixture)
        {
            this.fixture = fixture;
            server = fixture.Connect();
        }

        [Fact]
        public void EjecutarSQLAndLocalQuery()
        {
            object data;
            string error;
            Assert.Equal(0, server.EjecutarSQL(new object[] { "create table items (id integer, name text)" }, out data, out error));
            // The first element is the SQL, and 3 and "Box" bind as @p1 and @p2.
            Assert.Equal(0, server.EjecutarSQL(new object[] { "insert into items values (@p1, @p2)", 3, "Box" }, out data, out error));
            Assert.Equal(0, server.LocalQuery(new object[] { "select name from items where id = @p1", 3 }, out data, out error));
            // Rows arrive as an array of row arrays, here one row with one column.
            Assert.Equal(new object[] { new object[] { "Box" } }, data);
            Assert.Equal("", error);
        }

        [Fact]
        public void EjecutarSQLWithBadSqlGivesOneAndTheText()
        {
            object data;
            string error;
            Assert.Equal(1, server.EjecutarSQL(new object[] { "select * from missing" }, out data, out error));
            // Bad SQL is not a fault: the call returns 1, and the error carries SQLite's own
            // message.
            Assert.Contains("no such table: missing", error);
        }

        [Fact]
        public void EjecutarSQLBeforeLoginIsComExceptionWithTheFault()
        {
            KEdResev notLogged = fixture.Create();
            object data;
            string error;
            // A session that skipped ProgramLogin gets a fault from the server, which reaches the
            // caller as a COMException whose message names ProgramLogin.
            COMException ex = Assert.Throws<COMException>(() => notLogged.EjecutarSQL(new object[] { "select 1" }, out data, out error));
            Assert.Contains("ProgramLogin", ex.Message);
        }

        [Fact]
        public void GenericEchoesItsData()
        {
            object data;
            Assert.Equal(2, server.Generic(new object[] { "a", 1 }, out data));
            Assert.Equal(new object[] { "a", 1 }, data);
        }

        [Fact]
        public void BuscarFechaServidorGivesTheServerClock()
        {
            Assert.InRange(server.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void BuscarPathProgramaArregloAndGenerarRMT()
        {
            object data;
            server.BuscarPathProgramaArreglo(new object[] { "NOMINA" }, "", "A", "U1", out data);
            Assert.Equal(new object[] { "NOMINA.exe" }, data);
            Assert.Equal(3, server.GenerarRMT(new object[] { 1, 2, 3 }));
        }

        [Fact]
        public void ActualizarSalidasAndAsignaEmpresaReachTheServer()
        {
            server.ActualizarSalidas("PROG7");
            server.AsignaEmpresa(new object[] { "EMP9" });
            // The server logs each call as its name and arguments, with arrays in braces, and that
            // log is the only way to see calls that return nothing.
            Assert.Contains("ActualizarSalidas PROG7", fixture.Log.ToString());
            Assert.Contains("AsignaEmpresa {EMP9}", fixture.Log.ToString());
        }
    }
}
