// Stand-in for HomeSeer's HSCF remoting library. The stand-in host runs in the plug-in's own
// process, so a client "connects" by attaching the plug-in to that host; only loopback addresses
// are served.
using System;
using System.Net;
using HomeSeer;
using HomeSeerAPI;
using HSCF.Communication.Scs.Communication;
using HSCF.Communication.Scs.Communication.EndPoints.Tcp;

namespace HSCF.Communication.Scs.Communication
{
    public enum CommunicationStates { Disconnected, Connected }
}

namespace HSCF.Communication.Scs.Communication.EndPoints.Tcp
{
    public class ScsTcpEndPoint
    {
        public ScsTcpEndPoint(string ipAddress, int tcpPort)
        {
            IpAddress = ipAddress;
            TcpPort = tcpPort;
        }

        public string IpAddress { get; }
        public int TcpPort { get; }
    }
}

namespace HSCF.Communication.ScsServices.Client
{
    public interface IScsServiceClient<out T> where T : class
    {
        T ServiceProxy { get; }
        CommunicationStates CommunicationState { get; }
        void Connect();
        void Disconnect();
    }

    public static class ScsServiceClientBuilder
    {
        public static IScsServiceClient<T> CreateClient<T>(ScsTcpEndPoint endPoint, object clientObject) where T : class =>
            new Client<T>(endPoint, clientObject);

        private class Client<T> : IScsServiceClient<T> where T : class
        {
            private readonly ScsTcpEndPoint _endPoint;
            private readonly object _clientObject;
            private Host _host;

            public Client(ScsTcpEndPoint endPoint, object clientObject)
            {
                _endPoint = endPoint;
                _clientObject = clientObject;
            }

            public T ServiceProxy => (T)(object)_host;

            public CommunicationStates CommunicationState =>
                _host != null && _host.Connected ? CommunicationStates.Connected : CommunicationStates.Disconnected;

            public void Connect()
            {
                if (!IPAddress.TryParse(_endPoint.IpAddress, out var address) || !IPAddress.IsLoopback(address))
                    throw new InvalidOperationException("the stand-in HomeSeer host serves loopback addresses only, not " + _endPoint.IpAddress + ":" + _endPoint.TcpPort);
                // The host client starts a new host for the plug-in; the callback client joins it.
                if (typeof(T) == typeof(IHSApplication))
                    Host.Current = new Host((IPlugInAPI)_clientObject);
                _host = Host.Current ?? throw new InvalidOperationException("no host is running at " + _endPoint.IpAddress + ":" + _endPoint.TcpPort);
            }

            /// <summary>
            /// Here Disconnect only drops this client's reference to the host; nothing is closed
            /// and the host stays Connected. HSCF's own Disconnect closes the client's TCP
            /// connection.
            /// </summary>
            public void Disconnect() => _host = null;
        }
    }
}
