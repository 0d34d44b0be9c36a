using System;
using System.Runtime.CompilerServices;
using UnityEngine;

public class HologramPreviewVariations : HologramPreview
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetVariation(int index)
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public HologramPreviewVariations()
	{
	}

	/// <summary>
	/// SerializeField is redundant on a public field, but it is harmless.
	/// </summary>
	[SerializeField]
	public HologramPreviewVariations.VariationGroup[] variationGroups;

	[Serializable]
	public struct VariationGroup
	{
		public Renderer[] renderers;
	}
}
