using UnityEngine;

// Names the powered machine a scene object stands for, for power lookups.
public class PoweredMachineID : MonoBehaviour
{
}
