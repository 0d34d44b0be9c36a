using System;

// A reward a recipe fragment gives instead of its unlock; a serialized holder.
[Serializable]
public class FragmentReward
{
}
