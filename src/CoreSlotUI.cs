/*
 * Holds no fields, and its Start and Update bodies are empty.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class CoreSlotUI : MonoBehaviour
{
    #region Start
    public void Start()
    {
        
    }
    #endregion


    #region Update
    public void Update()
    {
    }
    #endregion

}
