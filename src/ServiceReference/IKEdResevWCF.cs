/*
 * Declares the WCF service contract that the client channel in KEdResev is built on, with one
 * operation per forwarded call. Each SOAP action is formed from the namespace, the interface name
 * and the operation name. Loosely typed values travel as object or object[] and are declared as
 * known types so they can be serialized, while out and ref parameters come back as parts of the
 * reply message. The contract requires a session, so a new channel means a new session, which
 * KEdResev follows with a replayed login.
 */
namespace KEdResevBD.ServiceReference {
    
    
    /// <summary>
    /// SessionMode.Required makes channel creation fail on a binding that cannot carry sessions.
    /// ConfigurationName is the name a client endpoint configuration would use to refer to this
    /// contract.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [global::System.ServiceModel.ServiceContractAttribute(Namespace="http://kactus", ConfigurationName="ServiceReference.IKEdResevWCF", SessionMode=global::System.ServiceModel.SessionMode.Required)]
    public interface IKEdResevWCF {
        
        /// <summary>
        /// ServiceKnownType(object[]) lets the serializer accept an object array inside the
        /// object-typed Delta and OwnerData values; without it, such arrays would be rejected
        /// during serialization.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKEdResevWCF/AS_ApplyUpdates", ReplyAction="http://kactus/IKEdResevWCF/AS_ApplyUpdatesResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData);
        
        /// <summary>
        /// Params is typed object[] here even though the COM side takes object, so
        /// KEdResev.AS_GetRecords wraps any non-array value before this call.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKEdResevWCF/AS_GetRecords", ReplyAction="http://kactus/IKEdResevWCF/AS_GetRecordsResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData);
        
        /// <summary>
        /// Data is likewise a typed array, so KEdResev sends [""] in place of DBNull.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKEdResevWCF/AS_DataRequest", ReplyAction="http://kactus/IKEdResevWCF/AS_DataRequestResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_DataRequest(string ProviderName, object[] Data);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKEdResevWCF/AS_GetProviderNames", ReplyAction="http://kactus/IKEdResevWCF/AS_GetProviderNamesResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_GetProviderNames();
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKEdResevWCF/AS_GetParams", ReplyAction="http://kactus/IKEdResevWCF/AS_GetParamsResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_GetParams(string ProviderName, ref object OwnerData);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKEdResevWCF/AS_RowRequest", ReplyAction="http://kactus/IKEdResevWCF/AS_RowRequestResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData);
        
        /// <summary>
        /// Unlike AS_GetRecords, Params stays an object passed by reference, so the value the
        /// service writes back reaches the COM caller without any rewrapping.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKEdResevWCF/AS_Execute", ReplyAction="http://kactus/IKEdResevWCF/AS_ExecuteResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData);
        
        /// <summary>
        /// The login status comes back as an int; KEdResev.InicializaServer treats 1 as failure and
        /// raises pStError as the COMException message.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKEdResevWCF/ProgramLogin", ReplyAction="http://kactus/IKEdResevWCF/ProgramLoginResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKEdResevWCF/Generic", ReplyAction="http://kactus/IKEdResevWCF/GenericResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int Generic(object[] pDataIN, out object[] pDataOUT);
        
        /// <summary>
        /// This operation and ActualizarSalidas carry no object-typed values, so neither needs a
        /// known-type attribute.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKEdResevWCF/BuscarFechaServidor", ReplyAction="http://kactus/IKEdResevWCF/BuscarFechaServidorResponse")]
        System.DateTime BuscarFechaServidor();
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKEdResevWCF/ActualizarSalidas", ReplyAction="http://kactus/IKEdResevWCF/ActualizarSalidasResponse")]
        void ActualizarSalidas(string pStCodProg);
        
        /// <summary>
        /// The result array arrives through the out parameter, which is part of the response
        /// message, while the call itself returns nothing.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKEdResevWCF/BuscarPathProgramaArreglo", ReplyAction="http://kactus/IKEdResevWCF/BuscarPathProgramaArregloResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKEdResevWCF/GenerarRMT", ReplyAction="http://kactus/IKEdResevWCF/GenerarRMTResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int GenerarRMT(object[] pDataIN);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKEdResevWCF/AsignaEmpresa", ReplyAction="http://kactus/IKEdResevWCF/AsignaEmpresaResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void AsignaEmpresa(object[] pDataIN);
        
        /// <summary>
        /// EjecutarSQL and LocalQuery share one signature: a request array goes in, and a result
        /// array, error text and an integer status come back.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKEdResevWCF/EjecutarSQL", ReplyAction="http://kactus/IKEdResevWCF/EjecutarSQLResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKEdResevWCF/LocalQuery", ReplyAction="http://kactus/IKEdResevWCF/LocalQueryResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int LocalQuery(object[] pDataIn, out object[] pDataOut, out string pStError);
    }
}
