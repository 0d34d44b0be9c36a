/*
 * Resource type for plants, which can be created as an asset from the Resources menu.
 */
using UnityEngine;
using System.Runtime.CompilerServices;

[CreateAssetMenu(fileName="PlantInfo_", menuName="Resources/Plant Info")]
public class PlantInfo : ResourceInfo {
}
