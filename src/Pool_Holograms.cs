/*
 * Holds one shared instance, created at load, with a machine dissolve material.
 */
using UnityEngine;

public class Pool_Holograms
{
    public static Pool_Holograms Instance = new Pool_Holograms();

    public Material machineDissolveMat;
}
