/*
 * Records which sound and interaction components a machine object needs and adds them from a
 * coroutine. DeferredInstallComponentsWithData stores the flags and starts InstallComponents.
 * InstallComponents adds the components, waits one frame, then removes this installer from the
 * tracker's deferred list. Reset stops an install that is running.
 */
using System.Collections;
using System.Runtime.CompilerServices;
using UnityEngine;

public class DeferredColliderComponentInstaller : MonoBehaviour
{
    public bool hasSound;
    public SoundType soundType;
    public bool hasMenuInteractable;
    public bool hasInventoryInteractable;
    public bool hasExplosiveInteractable;
    public bool hasGenericInteractable;
    public GenericMachineInstanceRef instRef;
    public PropStreaming.MachineColliderManager.ColliderTracker tracker;

    public bool installing;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void DeferredInstallComponentsWithData(bool hasSound_, SoundType soundType_,
        bool hasMenuInteractable_, bool hasInventoryInteractable_, bool hasExplosiveInteractable_, bool hasGenericInteractable_,
        GenericMachineInstanceRef instRef_, 
        PropStreaming.MachineColliderManager.ColliderTracker tracker_)
    {
        hasSound = hasSound_;
        soundType = soundType_;
        hasMenuInteractable = hasMenuInteractable_;
        hasInventoryInteractable = hasInventoryInteractable_;
        hasExplosiveInteractable = hasExplosiveInteractable_;
        hasGenericInteractable = hasGenericInteractable_;
        instRef = instRef_;
        tracker = tracker_;
        // Without sound nothing is installed; the error is only logged.
        if (!hasSound)
        {
            Debug.LogError("We don't allow machines without sound.");
        }
        else
        {
            StartCoroutine(InstallComponents());
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public IEnumerator InstallComponents()
    {
        installing = true;

        // Every AddComponent call runs synchronously when StartCoroutine first advances the
        // coroutine; only the list removal waits a frame.
        gameObject.AddComponent<SoundComponent>().Install(instRef, soundType, 1f);
        
        if(hasInventoryInteractable)
        {
            gameObject.AddComponent<InventoryInteractable>().Install(instRef);
        }

        if(hasExplosiveInteractable) {
            gameObject.AddComponent<ExplosiveInteractable>().Install(instRef);
        }

        if (hasGenericInteractable)
        {
            // The generic case also adds an ExplosiveInteractable, then sets its HP from the
            // scaled value for ExplosiveTarget.MachineWithRadiusCheck.
            ExplosiveInteractable genericInt = gameObject.AddComponent<ExplosiveInteractable>();
            genericInt.Install(instRef);
            genericInt.currentHP = genericInt.GetHpScaled(ExplosiveTarget.MachineWithRadiusCheck);
        }

        if (hasMenuInteractable)
        {
            gameObject.AddComponent<UIToggleInteractable>().Install(instRef);
        }

        yield return null;
        tracker.deferredInstallList.Remove(this);
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Reset()
    {
        // Stopping during the one-frame wait skips the removal from tracker.deferredInstallList,
        // while the added components stay in place.
        if (installing)
        {
            StopAllCoroutines();
        }
        installing = false;
    }
}
