// Stand-in for the Photon client library (ExitGames.Client.Photon): enums, listener interface and message classes.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    /// <summary>
    /// Tcp is 0 here; in Photon, Udp is 0 and Tcp is 1.
    /// </summary>
    public enum ConnectionProtocol { Tcp }

    public enum DebugLevel { ERROR = 1, WARNING = 2 }

    public enum StatusCode
    {
        ExceptionOnConnect = 1023,
        Connect = 1024,
        Disconnect = 1025,
    }

    public enum PeerStateValue { Disconnected, Connecting, Connected }

    public interface IPhotonPeerListener
    {
        void DebugReturn(DebugLevel level, string message);
        void OnOperationResponse(OperationResponse operationResponse);
        void OnStatusChanged(StatusCode statusCode);
        void OnEvent(EventData eventData);
    }

    public class OperationResponse
    {
        public byte OperationCode;
        public Dictionary<byte, object> Parameters = new Dictionary<byte, object>();

        public object this[byte key]
        {
            get { object v; return Parameters != null && Parameters.TryGetValue(key, out v) ? v : null; }
        }
    }

    public class EventData
    {
        public byte Code;
        public Dictionary<byte, object> Parameters = new Dictionary<byte, object>();

        public object this[byte key]
        {
            get { object v; return Parameters != null && Parameters.TryGetValue(key, out v) ? v : null; }
        }
    }
}
