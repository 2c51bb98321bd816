// Stand-in for the application server: the .NET Message Framing records of net.tcp over a
// TcpListener on 127.0.0.1, the WCF binary session encoder for payloads, and dispatch by
// reflection over IKEdResevWCF. One thread, one session and one Service per connection.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading;
using System.Xml;
using KEdResevBD.ServiceReference;
using Microsoft.Data.Sqlite;

namespace AppServer
{
    public class Server
    {
        static readonly string Namespace = typeof(IKEdResevWCF).GetCustomAttribute<ServiceContractAttribute>().Namespace;

        private TcpListener listener;
        private int idleSeconds;
        private TextWriter log;
        private string connectionString;
        // Keeps the shared in-memory database alive for the server's life.
        private SqliteConnection database;

        /// <summary>
        /// Starts listening on 127.0.0.1:port (0 picks a free port) and returns the port. Each call
        /// handled writes one line to log.
        /// </summary>
        public static int Start(int port, int idleSeconds, TextWriter log)
        {
            Server server = new Server();
            server.listener = new TcpListener(IPAddress.Loopback, port);
            server.listener.Start();
            port = ((IPEndPoint)server.listener.LocalEndpoint).Port;
            server.idleSeconds = idleSeconds;
            server.log = TextWriter.Synchronized(log);
            server.connectionString = "Data Source=appserver" + port + ";Mode=Memory;Cache=Shared";
            server.database = new SqliteConnection(server.connectionString);
            server.database.Open();
            new Thread(server.Accept) { IsBackground = true }.Start();
            return port;
        }

        private void Accept()
        {
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => Session(client)) { IsBackground = true }.Start();
            }
        }

        private void Session(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            using (SqliteConnection connection = new SqliteConnection(connectionString))
            {
                connection.Open();
                Service service = new Service(connection);
                MessageEncoder encoder = new BinaryMessageEncodingBindingElement().CreateMessageEncoderFactory().CreateSessionEncoder();
                BufferManager buffers = BufferManager.CreateBufferManager(0, int.MaxValue);
                BinaryReader reader = new BinaryReader(stream);
                BinaryWriter writer = new BinaryWriter(stream);
                // An idle session ends by closing the socket, with no end record.
                stream.ReadTimeout = idleSeconds * 1000;
                try
                {
                    while (true)
                    {
                        switch (reader.ReadByte())
                        {
                            case 0x00: reader.ReadBytes(2); break;                          // version
                            case 0x01: case 0x03: reader.ReadByte(); break;                 // mode, known encoding
                            // The via address is read and thrown away, so any path reaches this
                            // service, whereas a WCF net.tcp host answers a via it has no endpoint
                            // for with a fault record.
                            case 0x02: reader.ReadBytes(reader.Read7BitEncodedInt()); break; // via
                            case 0x0C: writer.Write((byte)0x0B); break;                     // preamble end, ack
                            case 0x06:                                                      // sized envelope
                                byte[] payload = reader.ReadBytes(reader.Read7BitEncodedInt());
                                Message reply = Dispatch(service, encoder.ReadMessage(new ArraySegment<byte>(payload), buffers));
                                ArraySegment<byte> data = encoder.WriteMessage(reply, int.MaxValue, buffers);
                                writer.Write((byte)0x06);
                                writer.Write7BitEncodedInt(data.Count);
                                writer.Write(data.Array, data.Offset, data.Count);
                                break;
                            case 0x07: writer.Write((byte)0x07); return;                    // end
                            default: return;
                        }
                    }
                }
                catch (IOException)
                {
                }
            }
        }

        private Message Dispatch(Service service, Message request)
        {
            string action = request.Headers.Action;
            MethodInfo method = typeof(IKEdResevWCF).GetMethod(action.Substring(action.LastIndexOf('/') + 1));
            ParameterInfo[] parameters = method.GetParameters();
            object[] args = new object[parameters.Length];
            XmlDictionaryReader body = request.GetReaderAtBodyContents();
            body.ReadStartElement(method.Name, Namespace);
            for (int i = 0; i < parameters.Length; i++)
                if (!parameters[i].IsOut)
                    args[i] = Serializer(parameters[i].ParameterType, parameters[i].Name).ReadObject(body);
            log.WriteLine(method.Name + " " + string.Join(" ", parameters.Where(p => !p.IsOut).Select(p => Show(args[p.Position]))));

            Message reply;
            try
            {
                if (!service.LoggedIn && method.Name != "ProgramLogin")
                    throw new InvalidOperationException("The session has not logged in: call ProgramLogin first");
                object result = method.Invoke(service, args);
                reply = Message.CreateMessage(request.Version, action + "Response", new ReplyWriter(method, result, args));
            }
            catch (Exception ex)
            {
                string reason = ex is TargetInvocationException ? ex.InnerException.Message : ex.Message;
                reply = Message.CreateMessage(request.Version, new FaultCode("Receiver"), reason, action + "Fault");
            }
            reply.Headers.RelatesTo = request.Headers.MessageId;
            return reply;
        }

        private static DataContractSerializer Serializer(Type type, string name)
        {
            return new DataContractSerializer(type.IsByRef ? type.GetElementType() : type, name, Namespace, new[] { typeof(object[]) });
        }

        private static string Show(object value)
        {
            if (value is object[] values)
                return "{" + string.Join(", ", values.Select(Show)) + "}";
            return value == null ? "null" : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Writes <Method>Response holding <Method>Result (unless void), then each out and ref parameter.
        /// </summary>
        private class ReplyWriter : BodyWriter
        {
            private MethodInfo method;
            private object result;
            private object[] args;

            public ReplyWriter(MethodInfo method, object result, object[] args) : base(true)
            {
                this.method = method;
                this.result = result;
                this.args = args;
            }

            protected override void OnWriteBodyContents(XmlDictionaryWriter writer)
            {
                writer.WriteStartElement(method.Name + "Response", Namespace);
                if (method.ReturnType != typeof(void))
                    Serializer(method.ReturnType, method.Name + "Result").WriteObject(writer, result);
                foreach (ParameterInfo parameter in method.GetParameters().Where(p => p.ParameterType.IsByRef))
                    Serializer(parameter.ParameterType, parameter.Name).WriteObject(writer, args[parameter.Position]);
                writer.WriteEndElement();
            }
        }
    }
}
