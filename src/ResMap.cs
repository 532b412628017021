using System.Collections.Generic;
using ETModel;
using Newtonsoft.Json;
using UnityEngine;

public enum EResType
{
    SkeletonData,
    AudioClip
}

/// <summary>
/// Which bundle holds each asset, by asset type.
/// </summary>
public static class ResMap
{
    private const string abName = "preload/other.unity3d";
    private static Dictionary<EResType, Dictionary<string, string>> _map;

    /// <summary>
    /// Reads the map from asset ResMap; its bundle must be loaded.
    /// </summary>
    public static void Init()
    {
        var asset = (TextAsset)Game.Scene.GetComponent<ResourcesComponent>().GetAsset(abName, "ResMap");
        _map = JsonConvert.DeserializeObject<Dictionary<EResType, Dictionary<string, string>>>(asset.text);
    }

    /// <summary>
    /// The bundle of asset name, or null when none holds it.
    /// </summary>
    public static string GetBundleName(string name, EResType resType)
    {
        return _map[resType].GetValueOrDefault(name);
    }
}
