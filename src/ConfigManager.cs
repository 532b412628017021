/*
 * Init loads the config bundle and turns each of the four tables' JSON text assets into a list of
 * rows. It then unloads the bundle, and the lists stay as plain objects. These public lists are
 * what TableDataHelper indexes into dictionaries.
 */
using System.Collections.Generic;
using ETModel;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Reads the config tables from their bundle; TableDataHelper indexes them.
/// </summary>
public static class ConfigManager
{
    private const string abName = "config.unity3d";
    public static List<CardConfig> Cards;
    public static List<HeroModelConfig> HeroModels;
    public static List<ActionEffectConfig> ActionEffects;
    public static List<EffectConfig> Effects;

    public static void Init()
    {
        var resourcesComponent = Game.Scene.GetComponent<ResourcesComponent>();
        resourcesComponent.LoadBundle(abName);
        Cards = Load<CardConfig>(resourcesComponent, "Card");
        HeroModels = Load<HeroModelConfig>(resourcesComponent, "HeroModel");
        ActionEffects = Load<ActionEffectConfig>(resourcesComponent, "ActionEffect");
        Effects = Load<EffectConfig>(resourcesComponent, "Effect");
        resourcesComponent.UnloadBundle(abName);
    }

    private static List<T> Load<T>(ResourcesComponent resourcesComponent, string table)
    {
        var asset = (TextAsset)resourcesComponent.GetAsset(abName, table);
        return JsonConvert.DeserializeObject<List<T>>(asset.text);
    }
}
