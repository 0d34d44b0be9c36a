/*
 * Extends HologramPreview by switching between renderer groups, so that only one group in
 * variationGroups is visible at a time.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

public class HologramPreviewVariations : HologramPreview
{
	/// <summary>
	/// An index outside the group range, such as -1, disables every renderer; a null renderers
	/// array throws.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetVariation(int index)
	{
		// Only the chosen variation's renderers show.
		for (int i = 0; i < variationGroups.Length; i++)
			foreach (var renderer in variationGroups[i].renderers)
				renderer.enabled = i == index;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public HologramPreviewVariations()
	{
	}

	[SerializeField]
	public HologramPreviewVariations.VariationGroup[] variationGroups;

	[Serializable]
	public struct VariationGroup
	{
		public Renderer[] renderers;
	}
}
