/*
 * Indexes the rows that ConfigManager loaded into dictionaries by id, in two groups. Init_Hall
 * builds cards and hero models, and Init_Dungeon builds action effects and effects. Each must run
 * after ConfigManager.Init and before the getters of its group.
 */
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Lookups over the config tables. Every getter returns null for an unknown id.
/// </summary>
public static class TableDataHelper
{
    private static Dictionary<int, CardConfig> _cards;
    private static Dictionary<int, HeroModelConfig> _heroModels;
    private static Dictionary<(int, int), ActionEffectConfig> _actionEffects;
    private static Dictionary<int, EffectConfig> _effects;

    public static void Init_Hall()
    {
        _cards = ConfigManager.Cards.ToDictionary(card => card.Id);
        _heroModels = ConfigManager.HeroModels.ToDictionary(model => model.Id);
    }

    public static void Init_Dungeon()
    {
        // The key is the id and the hero together, so one id can hold a row for each hero.
        // GetActionEffect(5, 2) finds only the row with Id 5 and HeroId 2, and a repeated pair
        // makes ToDictionary throw.
        _actionEffects = ConfigManager.ActionEffects.ToDictionary(row => (row.Id, row.HeroId));
        _effects = ConfigManager.Effects.ToDictionary(effect => effect.Id);
    }

    public static CardConfig GetCardConfigById(int id)
    {
        return _cards.GetValueOrDefault(id);
    }

    public static HeroModelConfig GetHeroModelConfigById(int id)
    {
        return _heroModels.GetValueOrDefault(id);
    }

    public static ActionEffectConfig GetActionEffect(int id, int heroId)
    {
        return _actionEffects.GetValueOrDefault((id, heroId));
    }

    public static EffectConfig GetEffectConfigById(int id)
    {
        return _effects.GetValueOrDefault(id);
    }
}
