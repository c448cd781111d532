using System.Collections.Generic;

/// <summary>
/// The room's join event: the map both players play and the players in the room.
/// </summary>
public class JoinRoomResponse
{
    public string map;
    public List<JoinPlayerInfo> playerInfo = new List<JoinPlayerInfo>();
}
