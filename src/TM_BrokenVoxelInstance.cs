using System.Collections.Generic;
using UnityEngine;

// A crack sprite shown on voxels the terrain manipulator has started to break.
public class TM_BrokenVoxelInstance : MonoBehaviour
{
    public List<Vector3Int> positions = new List<Vector3Int>();

    public SpriteRenderer spriteRenderer;

    public bool isDead;

    public void SetDead(bool dead)
    {
        isDead = dead;
        gameObject.SetActive(!dead);
    }
}
