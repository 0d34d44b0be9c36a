using UnityEngine;

// The research pedestal in the world, where a research pick is made.
public class ResearchPedestal : MonoBehaviour
{
}
