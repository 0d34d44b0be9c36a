using UnityEngine;

// The gameplay scene's manager; localPlayer is this machine's player and its movement state.
public class GameplayMainManager : MonoBehaviour
{
    public static GameplayMainManager instance;
    public static LocalPlayer localPlayer;

    public void Awake()
    {
        instance = this;
    }

    public class Movement
    {
        public bool isMoving;
        public bool isSprinting;
    }

    public class LocalPlayer : MonoBehaviour
    {
        public Movement movement = new Movement();
    }
}
