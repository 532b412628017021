using System.Collections.Generic;
using System.Linq;

public enum ERangeType
{
    Melee,
    Ranged
}

/// <summary>
/// One clip's row in the HeroModel table: how far it reaches, which enemy bones it hits and the
/// rotation of the effect for each hit.
/// </summary>
public class HeroAnimData
{
    public string Name;
    public ERangeType RangeType;
    public float Range;
    public string[] EnemyBones;
    public float[] HitEffectRotations;
}

/// <summary>
/// A hero model's per-clip data. Only IsContainsAnimData accepts a clip that has no row.
/// </summary>
public class BattleHeroAnimData
{
    private readonly Dictionary<string, HeroAnimData> _anims;

    public BattleHeroAnimData(List<HeroAnimData> anims)
    {
        _anims = anims.ToDictionary(anim => anim.Name);
    }

    public bool IsContainsAnimData(string animName)
    {
        return _anims.ContainsKey(animName);
    }

    public ERangeType GetAnimRangeType(string animName)
    {
        return _anims[animName].RangeType;
    }

    public float GetAnimRange(string animName)
    {
        return _anims[animName].Range;
    }

    public string[] GetEnemyBones(string animName)
    {
        return _anims[animName].EnemyBones;
    }

    /// <summary>
    /// The rotation of hit hitIndex (0 for the first), or 0 past the configured ones.
    /// </summary>
    public float GetHitEffectRotation(string animName, int hitIndex)
    {
        var rotations = _anims[animName].HitEffectRotations;
        return hitIndex < rotations.Length ? rotations[hitIndex] : 0;
    }
}
