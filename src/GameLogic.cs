using System;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// GameLogic is a monobehaviour that is instantiated when a game is loaded. 
/// It tracks the grid manager and the state the game is in.
/// </summary>
public class GameLogic : MonoBehaviour
{
    #region PUBLIC VARIABLES

    #region Singleton
        public static GameLogic instance;
    #endregion
    #region Game references
    public PlayerDigger           digger;
    public PlayerQuestSystem questSystem;
    #endregion

    public GridManager gridManager;
    public GPUInstancer.GPUInstancerPrefabManager gpuiPrefabManager;
    public GPUInstancer.GPUInstancerPrefabManager gpuiMapPrefabManager;
    

    #endregion

    #region PRIVATE VARIABLES

    

    public GameState gameState;
    public GameDefines gameDefines;

    public bool showSaveIcon;
    #endregion

    #region UNITY UPDATES
    
    /// <summary>
    /// The OnEnable method of this class sets the singleton up for use.
    /// </summary>
    public void OnEnable()
    {
        // The most recently enabled instance becomes the singleton; it is not cleared when
        // disabled.
        instance = this;
    }

    public void OnDisable()
    {
        // Drops the recipe and speaker lookups, so their setup methods must run again before
        // queries that use them.
        if (gameDefines != null)
            gameDefines.ClearLookups();
    }
    
    public void Update()
    {
        // Trigger zones see the player enter and leave.
        TriggerZoneUpdater.Update();
    }

    public void LateUpdate()
    {
        // currently unused
    }
    #endregion

    #region CONTROLLERS
    
    /// <summary>
    /// Resets the game state, to be called when the scene has fully reloaded.
    /// </summary>
    public void ResetGameState()
    {
        // Replaces the state object, so references held to the old state keep pointing at the old
        // data.
        gameState = new GameState();
    }
    #endregion
}
