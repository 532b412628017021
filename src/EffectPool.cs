using System;
using System.Collections.Generic;

/// <summary>
/// Effects by clip name of the skeleton "effect"; an effect that ended is handed out again.
/// </summary>
public static class EffectPool
{
    private static readonly Dictionary<string, Stack<OneEffect>> _pools = new Dictionary<string, Stack<OneEffect>>();

    public static OneEffect GetFromPool(string name)
    {
        return Take(_pools, name, pool => new OneEffect(name, "effect", pool));
    }

    internal static T Take<T>(Dictionary<string, Stack<OneEffect>> pools, string name, Func<Stack<OneEffect>, T> create) where T : OneEffect
    {
        if (!pools.TryGetValue(name, out var pool))
        {
            pools[name] = pool = new Stack<OneEffect>();
        }
        if (pool.Count == 0) return create(pool);
        var effect = (T)pool.Pop();
        effect.Reuse();
        return effect;
    }
}
