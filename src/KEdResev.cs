/*
 * Acts as a COM-visible client that forwards each call of the COM interface and of the Midas
 * provider interface to a sessionful WCF channel, turning object arguments into object arrays on
 * the way. Set_Appserver must run first: it records the host and port and builds the channel held
 * in com. ProgramLogin then sends the login payload and keeps it, so that InicializaServer can
 * rebuild the channel and log in again after a dropped connection. Most methods turn SOAP faults,
 * communication failures and timeouts into COMException, and several resend the call once on a
 * fresh channel.
 */
using KactusDiscovery;
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using Midas;
namespace KEdResevBD
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("3023238C-58CB-4A8E-A042-34B71BF45F7E")]
    [ProgId("KEdResevBD.KEdResev")]
    public class KEdResev : IKEdResev, IAppServer, IDisposable
    {
        /// <summary>
        /// Channel proxy used by every forwarding call and replaced on each Set_Appserver call. It
        /// is null until that method runs, so an earlier call fails inside its try block and ends
        /// in a COMException.
        /// </summary>
        private ServiceReference.IKEdResevWCF com;
        
        // Atributos que me almacenan los datos de la Conexión
        private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// <summary>
        /// Login payload saved by ProgramLogin and replayed by InicializaServer when it logs in on
        /// a new channel.
        /// </summary>
        private object g_data_in;
        /// <summary>
        /// These two fields take the reply and the error text of the login replayed by
        /// InicializaServer; the error text becomes the COMException message when that login
        /// returns 1.
        /// </summary>
        private object g_data_out;
        private string g_Txterror;
        /// <summary>
        /// Endpoint kept by Set_Appserver so that InicializaServer can rebuild a channel to the
        /// same host and port.
        /// </summary>
        private string g_host;
        private string g_port;

        /// <summary>
        /// On a communication failure the update is sent once more after reconnecting; a second
        /// failure escapes as a raw WCF exception instead of a COMException. The server may already
        /// have applied the first attempt. After a timeout it reconnects but does not send the
        /// update again, and reports the timeout with the inactivity message.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                object Resultado = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null reply is handed to COM as DBNull.Value, which interop marshals as a Null
                // variant rather than Empty.
                if (Resultado == null)
                    return DBNull.Value;
                else
                    return Resultado;

            }
            catch (FaultException oFault)
            {
                // This clause must stay ahead of the CommunicationException clause, because
                // FaultException derives from CommunicationException; placed later, SOAP faults
                // would trigger a reconnect and a resend.
                throw new COMException(oFault.Message);
            }
            catch (CommunicationException)
            {
                // InicializaServer throws a COMException of its own when the replayed login
                // returns 1, and in that case the update is not sent again.
                InicializaServer();
                object Resultado = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (Resultado == null)
                    return DBNull.Value;
                else
                    return Resultado;
            }
            catch (TimeoutException toex)
            {
                InicializaServer();
                throw new COMException(toex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                // Any other error is reported as its type's full name followed directly by its
                // message, with no separator. For example, calling before Set_Appserver gives
                // "System.NullReferenceException" followed at once by the text.
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Normalizes the COM arguments before forwarding: a null CommandText becomes an empty
        /// string, and Params is always sent as an object array. Unlike the other provider calls, a
        /// timeout as well as a communication failure leads to a reconnect and one resend, and an
        /// exception from that resend leaves the method unwrapped.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {

            if (CommandText == null)
                CommandText = "";

            #region  Buscando Parametros

            // DBNull is first turned into an empty string, so with the branch below DBNull is sent
            // as the one-element array [""]. A value of 5 is sent as [5], and an existing object
            // array such as {1, 2} is passed as it is.
            if (Params is System.DBNull)
                Params = "";

            object[] Parametros = null;
            if ((Params is object[]) && (!(Params is System.DBNull)))
                Parametros = (object[])Params;
            else
            {
                Parametros = new object[1];
                Parametros[0] = Params;
            }
            #endregion
            object Result = null;
            try
            {
                Result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Parametros, ref OwnerData);
                // Params is reset to an empty string after each successful call, so values the
                // service writes back into Parametros never reach the COM caller.
                Params = "";

                return Result;
            }
            catch (FaultException oFault)
            {
                throw new COMException(oFault.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                Result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Parametros, ref OwnerData);
                Params = "";
                return Result;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                Result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Parametros, ref OwnerData);
                Params = "";
                return Result;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Data must be DBNull or an object array, and DBNull is sent as [""]. The cast runs before
        /// the try block, so any other non-null value reaches the caller as an InvalidCastException
        /// rather than a COMException. A communication failure is retried once on a new channel,
        /// while a timeout is only reported, without reconnecting.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] Parametros = null;
            if (!(Data is System.DBNull))
                Parametros = (object[])Data;
            else
            {
                Parametros = new object[1];
                Parametros[0] = "";
            }

            try
            {
                return com.AS_DataRequest(ProviderName, Parametros);
            }
            catch (FaultException oFault)
            {
                throw new COMException(oFault.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, Parametros);
            }
            catch (TimeoutException toex)
            {
                throw new COMException(toex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Resends once on a new channel after a communication failure; a timeout is reported with
        /// the inactivity message and leaves the current channel in place.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException oFault)
            {
                throw new COMException(oFault.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException toex)
            {
                throw new COMException(toex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// OwnerData passes by reference, so the value in the service's reply replaces the
        /// caller's. Failure handling matches AS_GetProviderNames.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException oFault)
            {
                throw new COMException(oFault.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException toex)
            {
                throw new COMException(toex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Uses the same failure handling: one resend after a communication failure and none after
        /// a timeout.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException oFault)
            {
                throw new COMException(oFault.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException toex)
            {
                throw new COMException(toex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// The only provider call that never reconnects: a communication failure is passed on as a
        /// COMException carrying just the WCF message, and the channel is left as it is.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException oFault)
            {
                throw new COMException(oFault.Message);
            }
            catch (CommunicationException cex)
            {
                throw new COMException(cex.Message);
            }
            catch (TimeoutException toex)
            {
                throw new COMException(toex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }



        #region Funciones 
        /// <summary>
        /// Sends the login payload, which must be an object array, and stores it in g_data_in
        /// before the cast so that InicializaServer can replay it. Communication failures and
        /// timeouts do not throw: they return 0, set p_data_out to the boxed integer 0 and put the
        /// exception message in p_txtError. InicializaServer treats only a return of 1 as failure,
        /// so a login that could not reach the server lets a reconnect continue.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                g_data_in = p_data_in;
                object[] datosToSend = (object[])p_data_in;
                object[] datosToReceive;
                int Result = com.ProgramLogin(datosToSend, out datosToReceive, out p_txtError);
                p_data_out = datosToReceive;
                return Result;

            }
            catch (System.ServiceModel.FaultException oFault)
            {
                throw new COMException(oFault.Message);
            }
            catch (System.ServiceModel.CommunicationException cex)
            {
                p_data_out = 0;
                p_txtError = cex.Message;
                return 0;
            }
            catch (TimeoutException toex)
            {
                p_data_out = 0;
                p_txtError = toex.Message;
                return 0;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.Message);
            }
        }

        /// <summary>
        /// Rebuilds the channel from the stored host and port, then replays the stored login, so it
        /// depends on earlier Set_Appserver and ProgramLogin calls having filled those fields. A
        /// replayed login that returns 1 throws a COMException with the server's error text; 0 or
        /// any other value returns normally and lets the caller resend on the new channel.
        /// </summary>
        private void InicializaServer()
        {
            #region Metodo Optimistico
            Set_Appserver(g_host, g_port);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
                throw new COMException(g_Txterror);
            #endregion
        }

        public void Set_Appserver(string host, string port)
        {
            g_host = host;
            g_port = port;
            // The previous channel is aborted, as after a dropped session Close would throw.
            if (com != null)
                ((IClientChannel)com).Abort();
            // Each call replaces the channel, and with it the session that the contract requires,
            // so InicializaServer logs in again right after calling this method.
            com = new ServiceWrapper<ServiceReference.IKEdResevWCF>(host, port).Channel;

        }

        /// <summary>
        /// DBNull input is sent as [""]; any other non-null value is cast to an object array
        /// outside the try block, so a wrong type escapes as an InvalidCastException. Communication
        /// failures are not retried here and are reported with the inactivity message.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] Data;
            if (pDataIN is System.DBNull)
            {
                Data = new object[1];
                Data[0] = "";
            }
            else
                Data = (object[])pDataIN;

            try
            {
                object[] RecData;
                int Result = com.Generic(Data, out RecData);
                pDataOUT = RecData;
                return Result;
            }
            catch (System.ServiceModel.FaultException oFault)
            {
                throw new COMException(oFault.Message);
            }
            catch (CommunicationException cex)
            {
                throw new COMException(cex.GetType().FullName + Message);
            }
            catch (TimeoutException toex)
            {
                throw new COMException(toex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Retorna la Fecha Actual del Servidor
        /// </summary>
        /// <returns>Retorna la Fecha Actual del Servidor</returns>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException oFault)
            {
                throw new COMException(oFault.Message);
            }
            catch (CommunicationException cex)
            {
                // From here on, messages join the exception type name to the text with two spaces,
                // for example "System.TimeoutException" followed by two spaces and the inactivity
                // message. None of these calls reconnects, except EjecutarSQL.
                throw new COMException(cex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException toex)
            {
                throw new COMException(toex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Sends only a code and expects no reply; a failure of any kind surfaces as a
        /// COMException.
        /// </summary>
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
               com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException oFault)
            {
                throw new COMException(oFault.Message);
            }
            catch (CommunicationException cex)
            {
                throw new COMException(cex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException toex)
            {
                throw new COMException(toex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }


        /// <summary>
        /// Here the cast of pArrPrograma sits inside the try block, so a value that is not an
        /// object array, DBNull included, is reported as a COMException starting with
        /// System.InvalidCastException.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] Data = (object[])pArrPrograma;
                object[] RecData;
                com.BuscarPathProgramaArreglo(Data, pStParams, pStTipUsua, pStCodUsua, out RecData);
                pDataOUT = RecData;
            }
            catch (FaultException oFault)
            {
                throw new COMException(oFault.Message);
            }
            catch (CommunicationException cex)
            {
                throw new COMException(cex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException toex)
            {
                throw new COMException(toex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Returns the service's integer unchanged; as in AsignaEmpresa, a non-array argument fails
        /// its cast inside the try and becomes a COMException.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] Data = (object[])pDataIN;                
                return com.GenerarRMT(Data);
            }
            catch (FaultException oFault)
            {
                throw new COMException(oFault.Message);
            }
            catch (CommunicationException cex)
            {
                throw new COMException(cex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException toex)
            {
                throw new COMException(toex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Nothing is returned, so the caller can tell success only by the absence of a
        /// COMException.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] Data = (object[])pDataIN;
                com.AsignaEmpresa(Data);
            }
            catch (FaultException oFault)
            {
                throw new COMException(oFault.Message);
            }
            catch (CommunicationException cex)
            {
                throw new COMException(cex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException toex)
            {
                throw new COMException(toex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// The only call in this region that reconnects: both communication failures and timeouts
        /// lead to InicializaServer. If the replayed login returns 1, its COMException replaces the
        /// original error.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] Data = (object[])pDataIN;
                object[] RecData;
                int Result = com.EjecutarSQL(Data, out RecData, out pStError);
                pDataOUT = RecData;
                return Result;
            }
            catch (FaultException oFault)
            {
                throw new COMException(oFault.Message);
            }
            catch (CommunicationException)
            {
                // After a connection failure the SQL call is sent once more. Statements that change
                // data may run twice if the first attempt reached the server.
                InicializaServer();

                // Data and RecData from the try block are out of scope inside a catch clause, so
                // the payload is cast again here. An exception from this resend leaves the method
                // as raised, not wrapped in a COMException.
                object[] Data = (object[])pDataIN;
                object[] RecData;
                int Result = com.EjecutarSQL(Data, out RecData, out pStError);
                pDataOUT = RecData;
                return Result;
            }
            catch (TimeoutException toex)
            {
                // The server may already have run the statement, so it is not sent again.
                InicializaServer();
                throw new COMException(toex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Has the same shape as EjecutarSQL but never reconnects: communication failures and
        /// timeouts are only reported with the inactivity message.
        /// </summary>
        public int LocalQuery(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                object[] Data = (object[])pDataIn;
                object[] RecData;
                int Result = com.LocalQuery(Data, out RecData, out pStError);
                pDataOut = RecData;
                return Result;
            }
            catch (FaultException oFault)
            {
                throw new COMException(oFault.Message);
            }
            catch (CommunicationException cex)
            {
                throw new COMException(cex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException toex)
            {
                throw new COMException(toex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        #endregion

        private void OnChannelFaulted(object sender, EventArgs e)
        {
            
        }

        #region IDisposable Members

        /// <summary>
        /// A faulted channel is aborted, because Close on a faulted channel throws; otherwise Close
        /// ends the session in order. Nothing happens if Set_Appserver was never called.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                IClientChannel channel = (IClientChannel)com;
                if (channel.State == CommunicationState.Faulted)
                {
                    channel.Abort();
                }
                else
                {
                    channel.Close();
                }
            }
        }
        #endregion
    }
}
