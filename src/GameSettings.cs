using System;
using System.Globalization;
using UnityEngine;

public class GameSettings
{
    /// <summary>
    /// Names and loads the game's scenes. Scenes are given by asset path
    /// ("Assets/Scenes/Name.unity"); the scene's name is the file name.
    /// </summary>
    public class SceneLoader
    {
        public string menuScene = "Menu";
        public string currentScene;

        public string GetSceneName(string scenePath)
        {
            return System.IO.Path.GetFileNameWithoutExtension(scenePath);
        }

        // Nothing else is loaded in this build, so loading the menu only switches the current scene.
        public void LoadMenu()
        {
            Debug.Log($"Loading scene {menuScene}");
            currentScene = menuScene;
        }
    }

    public static GameSettings Instance { get; } = new GameSettings();

    public SceneLoader sceneManager = new SceneLoader();

    public const string CAROUSEL_CONTROLS = "CarouselControls";

    public static event Action OnControllerSettingsChanged;

    public static bool GetBool(string key)
    {
        return Instance.GetSetting<bool>(key);
    }

    /// <summary>
    /// A setting kept in PlayerPrefs; the type's default when it was never set.
    /// </summary>
    public T GetSetting<T>(string key)
    {
        if (!PlayerPrefs.HasKey(key))
            return default(T);
        return (T)Convert.ChangeType(PlayerPrefs.GetString(key), typeof(T), CultureInfo.InvariantCulture);
    }
}
