using ETModel;
using Spine.Unity;
using UnityEngine;

public static class ResourceManager
{
    /// <summary>
    /// A new child of parent holding an empty SpineUICtr.
    /// </summary>
    public static SpineUICtr CreateSpine(Transform parent)
    {
        var go = new GameObject("Spine");
        go.transform.SetParent(parent, false);
        go.AddComponent<SkeletonGraphic>();
        return go.AddComponent<SpineUICtr>();
    }

    public static SkeletonDataAsset GetSpine(string spineName)
    {
        var assetName = spineName + "_SkeletonData";
        return GetResource(assetName, ResMap.GetBundleName(assetName, EResType.SkeletonData)) as SkeletonDataAsset;
    }

    /// <summary>
    /// The skeleton sub belonging to spineName, or null where it has none.
    /// </summary>
    public static SkeletonDataAsset GetSubSpine(string sub, string spineName)
    {
        return GetSpine(spineName + "_" + sub);
    }

    /// <summary>
    /// Asset name from bundle, which stays loaded; null without a bundle.
    /// </summary>
    public static Object GetResource(string name, string bundle)
    {
        if (string.IsNullOrEmpty(bundle)) return null;
        var resourcesComponent = Game.Scene.GetComponent<ResourcesComponent>();
        resourcesComponent.LoadBundle(bundle);
        return resourcesComponent.GetAsset(bundle, name);
    }
}
