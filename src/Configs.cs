using System.Collections.Generic;

/// <summary>
/// Rows of the config tables in bundle config.unity3d.
/// </summary>
public class CardConfig
{
    public int Id;
    public int TypeId;
    public int Group;
    public string ActionEffects;
}

public class HeroModelConfig
{
    public int Id;
    public string SpineName;
    public List<HeroAnimData> AnimData;
}

/// <summary>
/// Per-hero row: the same Id may hold another clip and effects for another hero model.
/// </summary>
public class ActionEffectConfig
{
    public int Id;
    public int HeroId;
    public string Action;
    public string AttackEffect;
    public string HitEffect;
    public string Bullet;
}

public class EffectConfig
{
    public int Id;
    public string AnimationName;
    public string SkeletonName;
    public string SoundEffect;
}
