using System.Collections.Generic;

// The players one client owns.
public class Owner
{
    public List<PlayerInfo> playerInfos = new List<PlayerInfo>();
}
