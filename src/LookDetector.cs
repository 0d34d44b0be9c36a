using UnityEngine;

// What the local player looks at: the view ray, and the machine under the crosshair.
public class LookDetector : MonoBehaviour
{
    public static GenericMachineInstanceRef CurrentMachine;

    public Ray ray;

    // What the view ray met this frame; no collider when it met nothing.
    public static RaycastHit Hit;

    void Update()
    {
        var view = Player.instance.cam.transform;
        ray = new Ray(view.position, view.forward);
        Physics.Raycast(ray.origin, ray.direction, out Hit);

        // The machine whose cells the ray meets first; none when it meets no machine.
        CurrentMachine = GenericMachineInstanceRef.NULL;
        float nearest = float.PositiveInfinity;
        foreach (var machine in GenericMachineInstanceRef.AllDatabaseMachineRefs)
        {
            var common = machine.myCommon;
            var cells = GridSpreadHelpers.CalculateCurrentCellBoundsInt(machine.TypeEnum, ref common);
            var box = new Bounds();
            box.SetMinMax((Vector3)cells.min * GameLimits.gridElementSize, (Vector3)cells.max * GameLimits.gridElementSize);
            if (box.IntersectRay(ray, out var distance) && distance < nearest)
            {
                nearest = distance;
                CurrentMachine = machine;
            }
        }
    }
}
