using UnityEngine;

// Particles pulled along a Bezier line (the rubble flying into the tool).
public class RFX1_ParticleGravityBezierLine : MonoBehaviour
{
}
