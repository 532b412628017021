using System;
using System.Collections.Generic;
using System.Linq;
using Spine;
using Spine.Unity;
using UnityEngine;
using Animation = Spine.Animation;
using Event = Spine.Event;

/// <summary>
/// Plays one skeleton's clips on track 0 of the SkeletonGraphic beside it, with one handler per
/// clip and event name and one completion handler.
/// </summary>
public class SpineUICtr : MonoBehaviour
{
    public List<Animation> anims = new List<Animation>();

    private SkeletonGraphic _skeletonGraphic;
    private string _defaultAnim;
    private Action<TrackEntry> _onComplete;
    private readonly Dictionary<(string, string), Action<Event>> _customEvents = new Dictionary<(string, string), Action<Event>>();

    private Spine.AnimationState State => _skeletonGraphic.AnimationState;

    public float TimeScale
    {
        get => State.TimeScale;
        set => State.TimeScale = value;
    }

    /// <summary>
    /// Shows asset; a null asset leaves the control empty.
    /// </summary>
    public void Init(SkeletonDataAsset asset)
    {
        _skeletonGraphic = GetComponent<SkeletonGraphic>();
        _skeletonGraphic.skeletonDataAsset = asset;
        _skeletonGraphic.Initialize(true);
        anims = asset == null ? new List<Animation>() : asset.GetSkeletonData(true).Animations;
        if (State == null) return;
        State.Event += (entry, e) =>
        {
            if (_customEvents.TryGetValue((entry.Animation.Name, e.Data.Name), out var handler)) handler(e);
        };
        State.Complete += entry => _onComplete?.Invoke(entry);
    }

    /// <summary>
    /// Loops name now, and after every clip that does not loop.
    /// </summary>
    public void SetDefaultAnim(string name)
    {
        _defaultAnim = name;
        if (HaveAnimation(name)) PlayAnim(name, true);
    }

    public void PlayAnim(string name, bool isLoop = false, bool clear = false)
    {
        if (clear) State.ClearTrack(0);
        State.SetAnimation(0, name, isLoop);
        if (!isLoop && _defaultAnim != null) State.AddAnimation(0, _defaultAnim, true, 0);
    }

    public bool HaveAnimation(string name)
    {
        return anims.Exists(anim => anim.Name == name);
    }

    /// <summary>
    /// handler runs on each event key of clip animName, in place of the one set before; null removes it.
    /// </summary>
    public void SetCustomEvent(string animName, Action<Event> handler, params string[] eventKeys)
    {
        foreach (var key in eventKeys)
        {
            if (handler == null)
            {
                _customEvents.Remove((animName, key));
            }
            else
            {
                _customEvents[(animName, key)] = handler;
            }
        }
    }

    /// <summary>
    /// handler runs when any clip completes, in place of the one set before.
    /// </summary>
    public void SetOnComplete(Action<TrackEntry> handler)
    {
        _onComplete = handler;
    }

    /// <summary>
    /// How many events called eventName the clip now playing holds.
    /// </summary>
    public int GetCustomEventCount(string eventName)
    {
        return State.GetCurrent(0)?.Animation.Events.Count(e => e.Data.Name == eventName) ?? 0;
    }

    public Bone GetBone(string name)
    {
        return _skeletonGraphic.skeletonDataAsset.GetSkeletonData(true).FindBone(name);
    }

    public Vector3 GetBonePosition(string name)
    {
        var bone = GetBone(name);
        return transform.TransformPoint(new Vector3(bone.WorldX, bone.WorldY));
    }

    public float GetAnimLength(string name)
    {
        return anims.Find(anim => anim.Name == name)?.Duration ?? 0;
    }
}
