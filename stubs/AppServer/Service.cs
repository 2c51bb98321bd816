// Stand-in for the application server's service: plain, real work on the server's in-memory
// SQLite database. Server writes the line for each call and refuses all but ProgramLogin until
// the session has logged in.
using System;
using System.Collections.Generic;
using System.Linq;
using KEdResevBD.ServiceReference;
using Microsoft.Data.Sqlite;

namespace AppServer
{
    public class Service : IKEdResevWCF
    {
        private SqliteConnection connection;

        public bool LoggedIn { get; private set; }

        public Service(SqliteConnection connection)
        {
            this.connection = connection;
        }

        /// <summary>
        /// Runs sql with values as @p1, @p2, ...; each row comes back as an object[], null columns as null.
        /// </summary>
        private object[] Query(string sql, object[] values)
        {
            using (SqliteCommand command = new SqliteCommand(sql, connection))
            {
                for (int i = 0; i < values.Length; i++)
                    command.Parameters.AddWithValue("@p" + (i + 1), values[i] ?? DBNull.Value);
                List<object> rows = new List<object>();
                using (SqliteDataReader reader = command.ExecuteReader())
                    while (reader.Read())
                    {
                        object[] row = new object[reader.FieldCount];
                        reader.GetValues(row);
                        rows.Add(row.Select(value => value is DBNull ? null : value).ToArray());
                    }
                return rows.ToArray();
            }
        }

        private static string Table(string name)
        {
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            List<object> errors = new List<object>();
            foreach (object[] row in (object[])Delta)
            {
                try
                {
                    Query("insert into " + Table(ProviderName) + " values (" + string.Join(", ", row.Select((value, i) => "@p" + (i + 1))) + ")", row);
                }
                catch (SqliteException ex)
                {
                    errors.Add(ex.Message);
                }
            }
            ErrorCount = errors.Count;
            return errors.Count == 0 ? null : errors.ToArray();
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            object[] rows = Query(CommandText == "" ? "select * from " + Table(ProviderName) : CommandText, Params);
            if (Count >= 0)
                rows = rows.Take(Count).ToArray();
            RecsOut = rows.Length;
            return rows;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            return Data;
        }

        public object AS_GetProviderNames()
        {
            return Query("select name from sqlite_master where type = 'table' order by name", new object[0]).Select(row => ((object[])row)[0]).ToArray();
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            return Query("select name from pragma_table_info(@p1)", new object[] { ProviderName }).Select(row => ((object[])row)[0]).ToArray();
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            return Query("select * from " + Table(ProviderName) + " where rowid = @p1", new object[] { Row }).FirstOrDefault();
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Query(CommandText, Params as object[] ?? new object[] { Params });
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            string user = Convert.ToString(pDataIN[0]);
            string password = Convert.ToString(pDataIN[1]);
            if (user == "" || password == "")
            {
                pDataOUT = new object[0];
                pStError = user == "" ? "The user is missing" : "The password is missing";
                return 1;
            }
            LoggedIn = true;
            pDataOUT = new object[] { user };
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            pDataOUT = pArrPrograma.Select(program => (object)(program + ".exe")).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            try
            {
                pDataOUT = Query((string)pDataIN[0], pDataIN.Skip(1).ToArray());
                pStError = "";
                return 0;
            }
            catch (SqliteException ex)
            {
                pDataOUT = new object[0];
                pStError = ex.Message;
                return 1;
            }
        }

        public int LocalQuery(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            return EjecutarSQL(pDataIn, out pDataOut, out pStError);
        }
    }
}
