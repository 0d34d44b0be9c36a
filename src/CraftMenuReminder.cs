using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the resource to craft and animates its groups sliding and fading in, one after another.
/// </summary>
public class CraftMenuReminder : MonoBehaviour
{
	#region Classes
	#endregion

	#region Variables

	[Header("UI Variables")]
	[SerializeField] Image resourceImage;

	[Header("Animation Variables")]
	[SerializeField]
	List<CanvasGroup> groups;

	[SerializeField]
	Vector3 fadeAnimOffset;
	[SerializeField]
	float fadeAnimDuration;
	[SerializeField]
	float fadeAnimStaggerTime;
	#endregion

	#region isVisible
	public bool showingReminder => isVisible;
	#endregion
	#region selectedRes
	public ResourceInfo selectedRes => _selectedRes;
	#endregion

	#region _ vars _
	ResourceInfo _selectedRes;
	bool isVisible;
	float startTime;
	List<Vector3> originalPositions;
	List<Vector3> offsetPositions;
	List<float> currentProgresses = new List<float>();
	List<float> startProgresses = new List<float>();
	#endregion

	private void Start()
	{
		// Setup original and offset arrays
		originalPositions = new List<Vector3>();
		offsetPositions = new List<Vector3>();

		for (int i = 0; i < groups.Count; i++)
		{
			originalPositions.Add(groups[i].transform.localPosition);
			offsetPositions.Add(originalPositions[i] + fadeAnimOffset);

			// Starting at 1 means every group begins fully shown.
			currentProgresses.Add(1);
			startProgresses.Add(1);
		}
	}

	public void ShowReminder(ResourceInfo newRes)
	{
		_selectedRes = newRes;
		// A null resource clears the image but still plays the show animation.
		resourceImage.sprite = newRes ? newRes.sprite : null;

		SetAnimState(true);
	}


	#region AnimMethods
	private void LateUpdate()
	{
		UpdateUI();
	}

	/// <summary>
	/// Sets the lerping state of animation, whether the animation is displaying to the player, or is hidden. 
	/// </summary>
	/// <param name="visible">Pass true to display animations, pass false to hide CraftMenuReminder </param>
	public void SetAnimState(bool visible)
	{
		// Only showing restarts the clock. Hiding keeps the old startTime, so groups already past
		// their end jump straight to hidden.
		if(visible == true)
			startTime = Time.time;

		isVisible = visible;
		for (int i = 0; i < groups.Count; i++)
		{
			// The groups never take input in either state.
			groups[i].interactable = false;
			groups[i].blocksRaycasts = false;

			startProgresses[i] = currentProgresses[i];
		}
	}

	public void UpdateUI()
	{
		float endProgress = isVisible ? 1 : 0;

		for (int i = 0; i < groups.Count; i++)
		{
			// The group stops being driven once it reaches the target. The check uses exact float
			// equality, which clamping to 0 or 1 makes reachable.
			if (currentProgresses[i] != endProgress)
			{
				// For group i, progress is (t - i × stagger) / duration. With a duration of 0.5
				// and a stagger of 0.1, group 1 starts 0.1 s later and finishes at 0.6 s.
				float progress = (Time.time - startTime) * (1 / (fadeAnimDuration)) - i * fadeAnimStaggerTime * (1 / fadeAnimDuration);
				SetGroupValue(isVisible ? progress : 1 - progress, i);

			}
		}

	}

	/// <summary>
	/// This method is used to Set the group's 'progress' in its animation of checking for how close it is to the UI of the current state. 
	/// </summary>
	/// <param name="progress">Should snap between Zero and One (0f and 1f)</param>
	/// <param name="index">Index of group, in the animation, to set. Zero (0) is the first group</param>
	public void SetGroupValue(float progress, int index)
	{
		// Set group progress
		currentProgresses[index] = Mathf.Clamp(progress, 0, 1);

		groups[index].transform.localPosition = Vector3.Lerp(offsetPositions[index], originalPositions[index], currentProgresses[index]);
		groups[index].alpha = Mathf.Lerp(0, 1, currentProgresses[index]);
	}

	/// <summary>
	/// This method feeds a single 'progress' value for the animation of the CraftMenuReminder's recources.
	/// 
	/// * This method only uses the progress vallues of the CraftMenuReminder animations, not its true isVisible state, as it ultimately affects the UI itself.
	/// </summary>
	/// <param name="progress">Should snap between Zero and One (0f and 1f)</param>
	public void SetGroupValues(float progress)
	{
		for (int i = 0; i < groups.Count; i++)
			SetGroupValue(progress, i);
	}
	#endregion
}
