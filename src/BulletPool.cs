using System.Collections.Generic;

/// <summary>
/// Bullets by clip name of the skeleton "bullet"; a bullet that arrived is handed out again.
/// </summary>
public static class BulletPool
{
    private static readonly Dictionary<string, Stack<OneEffect>> _pools = new Dictionary<string, Stack<OneEffect>>();

    public static OneBullet GetFromPool(string name)
    {
        return EffectPool.Take(_pools, name, pool => new OneBullet(name, pool));
    }
}
