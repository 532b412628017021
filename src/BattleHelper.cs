using System;
using UnityEngine;

public static class BattleHelper
{
    /// <summary>
    /// Plays pooled effect name once under parent at world position pos, facing dir and turned by angle.
    /// </summary>
    public static void ShowEffect2(string name, Transform parent, Vector3 pos, int dir, float angle)
    {
        var effect = EffectPool.GetFromPool(name);
        effect.SetParent(parent);
        effect.SetPosition(pos);
        effect.SetLocalDirection(dir);
        effect.SetRotation(Quaternion.Euler(0, 0, angle));
        effect.Play();
    }

    /// <summary>
    /// The rotation about z that points from from to target.
    /// </summary>
    public static Quaternion GetRotation(this Vector3 from, Vector3 target)
    {
        return Quaternion.Euler(0, 0, MathF.Atan2(target.y - from.y, target.x - from.x) * 180 / MathF.PI);
    }
}
