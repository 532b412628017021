/// <summary>
/// A single shared instance that wraps a hero model's per-clip rows, found by model id.
/// </summary>
public class BattleDisplayManager
{
    public static readonly BattleDisplayManager Instance = new BattleDisplayManager();

    public BattleHeroAnimData GetHeroAnimData(int modelId)
    {
        return new BattleHeroAnimData(TableDataHelper.GetHeroModelConfigById(modelId).AnimData);
    }
}
