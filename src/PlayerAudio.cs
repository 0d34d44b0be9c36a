/*
 * Keeps the player's FMOD sound sources in Inspector-assigned fields and builds a two-level lookup
 * that resolves a player action and a sound type to one source. Start creates the outer dictionary
 * and then calls SetupActionSoundTypeInfo, which walks the serialized list and, for each action,
 * fills an inner dictionary with one source picked from each sound type's candidates.
 * GetActionSoundType reads that lookup, so it can only be used after Start. The two comparer
 * structs are the equality comparers handed to the outer and inner dictionaries.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.PostProcessing;
using Rewired;
using System.Collections;
using UnityEngine.UI;
using GPUInstancer;
using System;
using Mirror;
using System.Linq;
using Unity.Mathematics;
using static PlayerAudio;
using TMPro;


/// <summary>
/// Key comparer for the inner dictionaries: equality uses == and hashing defers to the value's own
/// GetHashCode.
/// </summary>
public struct EnumComparerSoundType :
IEqualityComparer<SoundType> {
    public bool Equals(SoundType x, SoundType y) {
        return x == y;
    }

    public int GetHashCode(SoundType obj) {
        return obj.GetHashCode();
    }
}

/// <summary>
/// Same comparer shape, used for the outer dictionary's PlayerAction keys.
/// </summary>
public struct EnumComparerPlayerAction :
IEqualityComparer<PlayerAction> {
    public bool Equals(PlayerAction x, PlayerAction y) {
        return x == y;
    }

    public int GetHashCode(PlayerAction obj) {
        return obj.GetHashCode();
    }
}

public class PlayerAudio : MonoBehaviour {
    [Header("Machines")]
    [Obsolete] public FMODAudioSource chestOpen;
    [Obsolete] public FMODAudioSource chestClose;
    
    // --------------------
    //     MOVEMENT
    // --------------------

    [Header("Movement")]
    [Obsolete] public FMODAudioSource footstep;
    [Obsolete] public FMODAudioSource landing;
    [Obsolete] public FMODAudioSource jumpTakeoff;

    // --------------------
    //      BUILDING
    // --------------------
    [Header("Building UX")]
    public FMODAudioSource enterBuildMode;
    public FMODAudioSource exitBuildMode;
    public FMODAudioSource buildModeIdle;

    [Space(10)]
    public FMODAudioSource moveBuildingOnGrid;
    public FMODAudioSource rotateBuildingOnGrid;

    [Space(10)]
    public FMODAudioSource buildSmall;
    public FMODAudioSource buildLarge;
    public FMODAudioSource buildClick;
    public FMODAudioSource buildError;
    public FMODAudioSource secondaryBuildClick;
    public FMODAudioSource buildGoBack;
    /// <summary>
    /// Write-only: assigning it forwards the value to buildSmall's "Progress" parameter through
    /// Param, so buildSmall must be assigned.
    /// </summary>
    public float buildsmallProgress {
        set
        {
            buildSmall.Param("Progress",value);
        }
    }

    [Space(10)]
    public FMODAudioSource enterEraseMode;
    public FMODAudioSource exitEraseMode;
    public FMODAudioSource eraseModeIdle;
    public FMODAudioSource eraseClick;
    public FMODAudioSource eraseObject;
    

    // --------------------
    //      1D INTERACTION
    // --------------------

    [Space(10)]
    public FMODAudioSource powerLost;

    // --------------------
    //        UI/UX
    // --------------------

    [Header("UI/UX")]
    public FMODAudioSource error;

    [Space(10)]
    public FMODAudioSource pauseMenuOpen;
    public FMODAudioSource pauseMenuClose;
    public FMODAudioSource pauseMenuConfirm;
    public FMODAudioSource pauseMenuLoadSave;
    public FMODAudioSource pauseMenuGoBack;

    [Space(10)]
    public FMODAudioSource cursorTickSlow;
    public FMODAudioSource cursorTickFast;
    public FMODAudioSource changeTabTick;
    public FMODAudioSource changeFilterTick;
    public FMODAudioSource menuFocusChange;

    [Space(10)]
    public FMODAudioSource craft;
    public FMODAudioSource hitClearCraftingQueue;
    public FMODAudioSource confirmClearCraftingQueue;
    public FMODAudioSource cancelClearCraftingQueue;
    public FMODAudioSource completeIntermediateCraftingQueueItem;
    public FMODAudioSource completeFinalCraftingQueueItem;

    [Space(10)]
    public FMODAudioSource inspectMachine;
    public FMODAudioSource exitInspectMachine;

    [Space(10)]
    public FMODAudioSource transferItems;
    public FMODAudioSource takeAllResources;

    [Space(10)]
    public FMODAudioSource navigateHotbarTick;
    public FMODAudioSource setHotbarEntry;

    [Space(10)]
    public FMODAudioSource selectResearch;
    [Obsolete] public FMODAudioSource researchUnlockAcquired;
    [Obsolete] public FMODAudioSource researchUnlockCompleted;

    [Space(10)]
    public FMODAudioSource newQuest;
    [Obsolete] public FMODAudioSource completeQuest;
    public FMODAudioSource gainQuestPip;
    public FMODAudioSource rewardPopup;

    public FMODAudioSource menuSnapshot;

    [Space(10)]
    public FMODAudioSource techTreeBuildUp;
    public FMODAudioSource techTreeActivated;
    public FMODAudioSource techTreeDeactivated;
    [Tooltip("Played when the player tries to activate a tech tree node but can't")]
    public FMODAudioSource techTreeActivateError;
    /// <summary>
    /// Write-only, like buildsmallProgress: the value goes to techTreeBuildUp's "Progress"
    /// parameter.
    /// </summary>
    public float techTreeProgress {
        set
        {
            techTreeBuildUp.Param("Progress",value);
        }
    }

    [Space(10)]
    public FMODAudioSource productionTerminalTierUpgrade;
    public FMODAudioSource allPlayersProductionTerminalUpgrade;

    public FMODAudioSource carouselMenuChangeTick;

    // --------------------
    //        TOOLS
    // --------------------

    [Header("Tools")]
    [Obsolete] public FMODAudioSource takeOutTool;
    [Obsolete] public FMODAudioSource putAwayTool;

    [Space(10)]
    public FMODAudioSource pickaxeSwing;
    [Obsolete] public FMODAudioSource pickaxeOreClang;
    public FMODAudioSource pickaxeUnbreakableClang;

    [Space(10)]
    [Obsolete] public FMODAudioSource resourceRadarPing;
    public FMODAudioSource radarResourceFound;

    // --------------------
    //     Replacer Tool
    // --------------------
    [Header("Replacer Tool")]
    [Tooltip("Played when the player starts using the replacer tool on a valid machine")]
    public FMODAudioSource replacerStart;
    [Tooltip("Plays while the player is drawing the replace box")]
    public FMODAudioSource replacerIdle;
    [Tooltip("Played when the player tries to use the replacer tool on an invalid valid machine")]
    public FMODAudioSource replacerError;
    [Tooltip("Played when the player holds the button and adds a machine to the drawn box")]
    public FMODAudioSource replacerIncreaseSelection;
    [Tooltip("Played when the player holds the button and removes a machine from the drawn box")]
    public FMODAudioSource replacerDecreaseSelection;
    [Tooltip("Played when the player lets go of the input and at least one machine has been replaced")]
    public FMODAudioSource replacerFinish;
    [Tooltip("Played when the player lets go of the input and no machines have been replaced")]
    public FMODAudioSource replacerFinishNoMachines;
    [Tooltip("Played when the player changes the selected replacement in the UI")]
    public FMODAudioSource replacerChangeSelection;

    // --------------------
    //     ACTION SPECIFIC
    // --------------------

    [Header("Contextual SFX")]
    public List<ActionSoundTypeInfo> actionSoundTypeInfo;
    /// <summary>
    /// Filled at runtime from actionSoundTypeInfo; null until Start runs.
    /// </summary>
    public Dictionary<PlayerAction, Dictionary<SoundType, FMODAudioSource>> actionSoundTypeLookup;

    [Header("Ambience")]
    [Obsolete] public AudioSource caveAmbience;

    public void Start() {
        // The lookup is created here rather than at its declaration, and SetupActionSoundTypeInfo
        // writes into it, so that method has no dictionary to fill if called before Start.
        actionSoundTypeLookup = new Dictionary<PlayerAction, Dictionary<SoundType, FMODAudioSource>>(new EnumComparerPlayerAction());

        SetupActionSoundTypeInfo();
    }

    public void SetupActionSoundTypeInfo() {
        // An empty list logs an error and returns, leaving the lookup empty so every later
        // GetActionSoundType call finds no key.
        if(actionSoundTypeInfo.Count == 0) {
            Debug.LogError("PlayerAudio actionSoundTypeInfo was not populated, exiting environment");
            return;
        }

        Dictionary<SoundType, FMODAudioSource> soundTypeLookup;

        foreach(var info in actionSoundTypeInfo) {
            // Each entry replaces any earlier inner dictionary for the same action, so when the
            // list names an action twice only the last entry's sound types remain.
            actionSoundTypeLookup[info.action] = soundTypeLookup = new Dictionary<SoundType, FMODAudioSource>(new EnumComparerSoundType());

            // The source for each sound type is picked once per setup call, so an action and sound
            // type keep the same source until SetupActionSoundTypeInfo runs again; a sound type
            // repeated within one entry overwrites the earlier pick.
            foreach(var s in info.soundType) {
                if(s.audioSources.Count == 0) {
                    Debug.LogError($"ActionSoundType ${info.action} ${s.soundType} audioSource was not populataed, exiting environment");
                }

                // by default choose a random audio source from the collection
                // if in future we want soundtype effect to progress through the audio sources sequentially we could do it here.
                soundTypeLookup[s.soundType] = s.audioSources.Random();
            }
        }
    }

    /// <summary>
    /// Coroutine that ramps volume from 0 to originalVolume over duration seconds and, when
    /// pitchShift is set, raises pitch from originalPitch minus pitchBendAmount up to
    /// originalPitch.
    /// </summary>
    [Obsolete]
    public IEnumerator FadeInAudioSource(AudioSource source, float duration, float originalVolume, bool pitchShift=false, float pitchBendAmount=0.3f, float originalPitch=1.0f) {
        // Waits one frame before recording the start time, so the ramp begins on the next frame.
        yield return null;
        float time = Time.time;

        // Uses scaled Time.time, so the fade stalls while the time scale is zero; a duration of
        // zero or less never enters the loop and leaves volume unchanged.
        while(Time.time < time + duration) {            
            // t is the elapsed fraction: with duration 2 and originalVolume 0.8, after 0.5 s t is
            // 0.25 and volume is 0.2; with the default bend 0.3 and pitch 1.0, pitch is then
            // 0.775.
            float t = (Time.time - time) / duration;
            source.volume = Mathf.Lerp(0.0f, originalVolume, t);

            if(pitchShift) {
                source.pitch = Mathf.Lerp(originalPitch-pitchBendAmount, originalPitch, t);    
            }

            yield return null;
        }
    }

    public FMODAudioSource GetActionSoundType(PlayerAction action, SoundType soundType) {
        // Both indexers throw KeyNotFoundException when the action or the sound type was not set
        // up, and the lookup is null before Start has run.
        return actionSoundTypeLookup[action][soundType];
    }
}
