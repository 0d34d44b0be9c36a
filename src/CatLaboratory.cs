using UnityEngine;

// The laboratory room of the belt tutorial and the belt the player turns in it.
public class CatLaboratory : MonoBehaviour
{
    public LabBelt belts = new LabBelt();

    [System.Serializable]
    public class LabBelt
    {
        public bool erect;
        public BeltHeight Height;

        public bool IsComponentOrientationErect()
        {
            return erect;
        }
    }
}
