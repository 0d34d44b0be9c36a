using UnityEngine;

// A machine that stores power.
public class PowerStorageMachine : MonoBehaviour
{
}
