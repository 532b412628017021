using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// A pooled bullet: loops its clip while it flies to the target, then goes back to its pool.
/// </summary>
public class OneBullet : OneEffect
{
    public OneBullet(string name, Stack<OneEffect> pool) : base(name, "bullet", pool)
    {
    }

    /// <summary>
    /// Flies at speed units a second; onArrive runs at the target.
    /// </summary>
    public void StartMove(Vector3 target, float speed, Action onArrive)
    {
        var start = _spine.transform.position;
        _spine.PlayAnim(_name, true);
        DOTween.To(progress => _spine.transform.position = start + (target - start) * progress, 0, 1, (target - start).magnitude / speed)
            .OnComplete(() =>
            {
                Recycle();
                onArrive?.Invoke();
            });
    }
}
