using System.Collections.Generic;
using UnityEngine;

// The players in the session: the scene's Player objects.
public static class PlayerList
{
    public static List<Player> all
    {
        get { return new List<Player>(Object.FindObjectsOfType<Player>()); }
    }

    public static void GetPositions(List<Vector3> positions)
    {
        positions.Clear();
        foreach (Player player in all)
        {
            positions.Add(player.transform.position);
        }
    }
}
