/*
 * Forwards match-server replies and debug returns from the base Photon service to whatever
 * delegates are assigned; with none set, they are dropped.
 */
using System;
using ExitGames.Client.Photon;

namespace BerryNet
{
    /// <summary>
    /// Match-server client: raises its replies and debug returns to the online window.
    /// </summary>
    public class OnLineGameService : NetServiceBase
    {
        public Action<OperationResponse> HandleOperationResponseEvent;
        public Action<DebugLevel, string> HandleDebugEvent;

        protected override void HandleOperationResponse(OperationResponse operationResponse)
        {
            // Checked each time because the delegates are public fields that may be unset or
            // cleared.
            if (HandleOperationResponseEvent != null)
            {
                HandleOperationResponseEvent(operationResponse);
            }
        }

        protected override void HandleDebugReturn(DebugLevel level, string message)
        {
            if (HandleDebugEvent != null)
            {
                HandleDebugEvent(level, message);
            }
        }
    }
}
