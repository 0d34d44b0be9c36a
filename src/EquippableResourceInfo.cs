/*
 * Abstract base for resource types that can be equipped. Flags and a duration set in the inspector
 * are exposed read-only through properties, and equippable is fixed at true. Subclasses must
 * supply the press, hold, equip, unequip and per-frame update handlers. Release, select and
 * deselect do nothing by default, and ProcessSpecialInput and isPassiveEquipment return false
 * unless overridden. The one value that changes at run time is the remaining duration, read and
 * written through durationLeft.
 */
using UnityEngine;
using NaughtyAttributes;
using UnityEngine.Profiling;
using System.Runtime.CompilerServices;

public abstract class EquippableResourceInfo : ResourceInfo {
	[Header("Equippable Vars")]
	[SerializeField] public bool _consumable;
	[SerializeField] public bool _placeable;
	[SerializeField] public bool _useLastHit;
	[SerializeField] public bool _powered;
	[SerializeField] public bool _usable;
	[SerializeField] public bool _hasDuration;
	[SerializeField] public float _duration;

	#region Script Props
	/// <summary>
	/// Time left in the current use, kept apart from the configured _duration and written by the
	/// durationLeft setter.
	/// </summary>
	public float _durationLeft;
	#endregion

	#region Script Derived Props
	public abstract void OnPress();
    public abstract void OnHold();

    public abstract void OnEquip();
    public abstract void OnUnequip();
    public abstract void OnUpdate(bool isSelected);

    public virtual bool isPassiveEquipment {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get {
			return false;
		}
	}

	public override bool equippable {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get {
			return true;
        }
	}

	public bool hasVariations {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get {
			// Reads _variations from the base class, so that array must not be null; an empty
			// array gives false.
			return _variations.Length > 0;
        }
	}

	public bool consumable {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get {
			return _consumable;
        }
	}

	public bool placeable {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get {
			return _placeable;
        }
	}

	public bool useLastHit {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get {
			return _useLastHit;
        }
	}

	public bool powered {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get {
			return _powered;
        }
	}

	public bool usable {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get {
			return _usable;
        }
	}

    public bool hasDuration {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get {
            return _hasDuration;
        }
    }

    public float duration {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get {
            return _duration;
        }
    }

    public float durationLeft {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get {
            return _durationLeft;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set {
            // Assigning the value already held returns early and leaves the field untouched.
            if (_durationLeft == value)
                return;

            _durationLeft = value;
        }
    }
	#endregion

	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual void OnRelease() {
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual void OnSelect() {
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual void OnDeselect() {
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual bool ProcessSpecialInput() {
		return false;
	}
}
