using System.Collections.Generic;
using ExitGames.Client.Photon;
using UnityEngine;

/// <summary>
/// Photon client base of the match and room services: owns the peer, pumps it every frame and
/// hands its callbacks to the virtual handlers below.
/// </summary>
public class NetServiceBase : MonoBehaviour, IPhotonPeerListener
{
    public PhotonPeer peer;
    // Set while a disconnect asked for here is still on its way back as a status change.
    private bool closing;

    void Awake()
    {
        peer = new PhotonPeer(this, ConnectionProtocol.Tcp);
    }

    void Start()
    {
        OnStart();
    }

    void Update()
    {
        peer.Service();
    }

    public void Connect(string address, string applicationName)
    {
        peer.Connect(address, applicationName);
    }

    /// <summary>
    /// Harmless when not connected.
    /// </summary>
    public void Disconnect()
    {
        if (peer == null || peer.PeerState == PeerStateValue.Disconnected)
        {
            return;
        }
        closing = true;
        peer.Disconnect();
        OnDisconnect();
    }

    public void SendMessageData(MatchOperationCode code)
    {
        SendMessageData(code, new Dictionary<byte, object>());
    }

    /// <summary>
    /// The packed bytes go under key 0, as the room join does.
    /// </summary>
    public void SendMessageData(MatchOperationCode code, MessageData data)
    {
        Dictionary<byte, object> parameters = new Dictionary<byte, object>();
        parameters.Add(0, data.ToDataBytes());
        SendMessageData(code, parameters);
    }

    public void SendMessageData(MatchOperationCode code, Dictionary<byte, object> parameters)
    {
        peer.OpCustom((byte)code, parameters, true);
    }

    protected virtual void HandleDebugReturn(DebugLevel level, string message) { }

    protected virtual void HandleEvent(EventData eventData) { }

    protected virtual void HandleOperationResponse(OperationResponse operationResponse) { }

    protected virtual void HandleStatusChanged(StatusCode statusCode) { }

    protected virtual void OnStart() { }

    protected virtual void OnDisconnect() { }

    public void DebugReturn(DebugLevel level, string message)
    {
        HandleDebugReturn(level, message);
    }

    public void OnOperationResponse(OperationResponse operationResponse)
    {
        HandleOperationResponse(operationResponse);
    }

    public void OnStatusChanged(StatusCode statusCode)
    {
        if (statusCode == StatusCode.Disconnect)
        {
            // A dropped connection ends the service as Disconnect does.
            if (closing)
            {
                closing = false;
            }
            else
            {
                OnDisconnect();
            }
        }
        HandleStatusChanged(statusCode);
    }

    public void OnEvent(EventData eventData)
    {
        HandleEvent(eventData);
    }
}
