/*
 * Logs in to the application server named on the command line, prints the server's date, then runs
 * one SQL statement with the remaining arguments as its values and prints each returned row.
 */
using System;
using System.Linq;
using KEdResevBD;

namespace Example
{
    /// <summary>
    /// The desktop caller's part: dotnet run --project example -- HOST PORT USER PASSWORD SQL [VALUE...]
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            KEdResev server = new KEdResev();
            server.Set_Appserver(args[0], args[1]);

            object dataOut;
            string error;
            int result = server.ProgramLogin(new object[] { args[2], args[3] }, out dataOut, out error);
            Console.WriteLine("ProgramLogin: " + result + " " + error);
            if (result == 1)
                return;

            Console.WriteLine("BuscarFechaServidor: " + server.BuscarFechaServidor());

            result = server.EjecutarSQL(args.Skip(4).ToArray<object>(), out dataOut, out error);
            Console.WriteLine("EjecutarSQL: " + result);
            foreach (object[] row in (object[])dataOut)
                Console.WriteLine(string.Join(" | ", row));
            Console.WriteLine(error);

            server.Dispose();
        }
    }
}
