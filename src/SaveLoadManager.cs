/// <summary>
/// Saving and loading. The fast-autosave flag is the player's PlayerCheats.fastAutoSave.
/// </summary>
public class SaveLoadManager
{
    static SaveLoadManager _instance;

    public static SaveLoadManager Instance
    {
        get
        {
            if (_instance == null)
                _instance = new SaveLoadManager();
            return _instance;
        }
    }

    public bool fastAutosaveEnabled
    {
        get { return Player.instance.cheats.fastAutoSave; }
        set { Player.instance.cheats.fastAutoSave = value; }
    }
}
