using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A pooled effect: plays its clip of a shared skeleton once, then goes back to its pool.
/// </summary>
public class OneEffect
{
    protected readonly SpineUICtr _spine;
    protected readonly string _name;
    private readonly Stack<OneEffect> _pool;

    public OneEffect(string name, string spineName, Stack<OneEffect> pool)
    {
        _name = name;
        _pool = pool;
        _spine = ResourceManager.CreateSpine(null);
        _spine.name = name;
        _spine.Init(ResourceManager.GetSpine(spineName));
    }

    /// <summary>
    /// The "hit" events in the clip now playing.
    /// </summary>
    public int HitCount => _spine.GetCustomEventCount("hit");

    public void SetParent(Transform parent)
    {
        _spine.transform.SetParent(parent, false);
    }

    public void SetPosition(Vector3 position)
    {
        _spine.transform.position = position;
    }

    public void SetLocalPosition(Vector3 position)
    {
        _spine.transform.localPosition = position;
    }

    public void SetLocalDirection(int dir)
    {
        _spine.transform.localScale = new Vector3(dir, 1, 1);
    }

    public void SetRotation(Quaternion rotation)
    {
        _spine.transform.rotation = rotation;
    }

    public void Play()
    {
        PlayWithCustomEvent(null, null);
    }

    /// <summary>
    /// onHit runs on each "hit" event of the clip, onComplete when it ends.
    /// </summary>
    public void PlayWithCustomEvent(Action onHit, Action onComplete)
    {
        _spine.SetCustomEvent(_name, e => onHit?.Invoke(), "hit");
        _spine.SetOnComplete(entry =>
        {
            Recycle();
            onComplete?.Invoke();
        });
        _spine.PlayAnim(_name);
    }

    protected void Recycle()
    {
        _spine.gameObject.SetActive(false);
        _pool.Push(this);
    }

    internal void Reuse()
    {
        _spine.gameObject.SetActive(true);
    }
}
