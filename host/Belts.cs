// The start's belts: the manager of the items drawn on belts, the belt prefab (one child of
// shape visuals per belt shape) and the belt placement tool on the scene's builder manager.
using UnityEngine;

public static class Belts
{
    public static ConveyorBuilder Add()
    {
        new GameObject("ConveyorResourceManager").AddComponent<ConveyorResourceManager>();

        var prefab = new GameObject("ConveyorPrefab").AddComponent<ConveyorVisuals>();
        for (var shape = ConveyorInstance.BeltShape.Straight; shape < ConveyorInstance.BeltShape.NumTypes; shape++)
        {
            var visuals = new GameObject(shape.ToString()).AddComponent<BeltShapeVisuals>();
            visuals.beltShape = shape;
            visuals.useScrollBelt = true;
            visuals.transform.SetParent(prefab.transform, false);
        }
        prefab.gameObject.SetActive(false);
        ConveyorBuilder.prefabReference = prefab;

        new GameObject("PBuilderManager").AddComponent<PBuilderManager>();
        var builder = new ConveyorBuilder();
        PBuilderManager.instance.ConveyorBuilder = builder;
        return builder;
    }
}
