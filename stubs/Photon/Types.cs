// Stand-in for the Photon client library (ExitGames.Client.Photon): enums, listener interface and message classes.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    public enum ConnectionProtocol { Udp, Tcp }

    public enum DebugLevel { OFF = 0, ERROR = 1, WARNING = 2, INFO = 3, ALL = 5 }

    public enum StatusCode
    {
        ExceptionOnConnect = 1023,
        Connect = 1024,
        Disconnect = 1025,
        TimeoutDisconnect = 1040,
        DisconnectByServer = 2041,
    }

    public enum PeerStateValue { Disconnected, Connecting, Connected, Disconnecting }

    public interface IPhotonPeerListener
    {
        void DebugReturn(DebugLevel level, string message);
        void OnOperationResponse(OperationResponse operationResponse);
        void OnStatusChanged(StatusCode statusCode);
        void OnEvent(EventData eventData);
    }

    public class OperationRequest
    {
        public byte OperationCode;
        public Dictionary<byte, object> Parameters = new Dictionary<byte, object>();
    }

    public class OperationResponse
    {
        public byte OperationCode;
        public short ReturnCode;
        public string DebugMessage;
        public Dictionary<byte, object> Parameters = new Dictionary<byte, object>();

        public object this[byte key]
        {
            get { object v; return Parameters != null && Parameters.TryGetValue(key, out v) ? v : null; }
            set { (Parameters ??= new Dictionary<byte, object>())[key] = value; }
        }

        public override string ToString() { return "OperationResponse " + OperationCode + ": ReturnCode: " + ReturnCode; }
    }

    public class EventData
    {
        public byte Code;
        public Dictionary<byte, object> Parameters = new Dictionary<byte, object>();

        public object this[byte key]
        {
            get { object v; return Parameters != null && Parameters.TryGetValue(key, out v) ? v : null; }
            set { (Parameters ??= new Dictionary<byte, object>())[key] = value; }
        }

        public override string ToString() { return "Event " + Code; }
    }
}
