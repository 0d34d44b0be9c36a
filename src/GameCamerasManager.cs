using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Switches between the gameplay view and the menu view: while a menu is open the listed
/// gameplay objects are turned off.
/// </summary>
public class GameCamerasManager : MonoBehaviour
{
	public static GameCamerasManager instance;

	public List<GameObject> objectsToToggle = new List<GameObject>();

	public bool toggleObjectsOff;

	public void Awake()
	{
		instance = this;
	}

	public void SwitchCameras(bool newToggleObjectsOff)
	{
		toggleObjectsOff = newToggleObjectsOff;
		foreach (GameObject obj in objectsToToggle)
		{
			obj.SetActive(!newToggleObjectsOff);
		}
	}
}
