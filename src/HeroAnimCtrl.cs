/*
 * Drives one battle hero's Spine animation and tweened movement. The constructor creates a body
 * Spine control and an effect Spine control under the hero transform, records the resting position
 * and sets facing through the x scale, and InitHero then loads the skeleton. DoAttack chooses
 * effect data and hands off to a melee, bulleted-ranged or bullet-less ranged routine. Each
 * routine wires callbacks to the animation's named events ("action", "hit", "effect", "back") or
 * to its completion. The hit callback makes the target play a reaction: a ground knock-back, a
 * launch, or an air hit followed by fall, landing and stand-up. Every chain ends in Back, which
 * tweens the hero to the recorded position and loops standby. Each running tween is kept in a
 * field so that a new motion of the same kind kills the old one first.
 */
using ETHotfix;
using ETModel;
using Spine;
using System.Threading.Tasks;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using System;
using ILRuntime.Runtime;
using UnityEngine.Rendering;
using Event = Spine.Event;
using Log = ETHotfix.Log;

public class HeroAnimCtrl
{
    public int heroId;

    private Transform _heroTrans;
    /// <summary>
    /// This is the root's position in its parent's space. Melee approach compares and moves in this
    /// space.
    /// </summary>
    public Vector3 LocalPos => _heroTrans.localPosition;

    /// <summary>
    /// spine节点尾部的世界坐标
    /// </summary>
    public Vector3 SpineFootWorldPos => _spineUiCtr.transform.position;

    /// <summary>
    /// spine节点中心的世界坐标
    /// </summary>
    public Vector3 SpineCenterWorldPos
    {
        get
        {
            var pos = SpineFootWorldPos;
            // The centre is taken as a fixed 100 world units above the foot position, not measured
            // from the skeleton.
            pos.y += 100f;
            return pos;
        }
    }

    /// <summary>
    /// "root" maps to the foot position, and a bone that the skeleton lacks falls back to the fixed
    /// centre. Any other name returns that bone's world position.
    /// </summary>
    public Vector3 GetHitPos(string enemyBoneStr)
    {
        if(enemyBoneStr == "root") return SpineFootWorldPos;
        
        if (_spineUiCtr.GetBone(enemyBoneStr) == null)
        {
            return SpineCenterWorldPos;
        }
        
        return _spineUiCtr.GetBonePosition(enemyBoneStr);
    }

    /// <summary>
    /// Public because an attacker reads the target's control directly to place hit effects and bone
    /// positions.
    /// </summary>
    public SpineUICtr _spineUiCtr;
    //用于存放特效的spine控件
    private SpineUICtr _effectUiCtrl;

    /// <summary>
    /// Stored as the x scale of both Spine controls, so its sign sets facing. The product of the
    /// attacker's and target's values gives hit-effect direction, and it also gives the sign of
    /// drift in flights.
    /// </summary>
    private int _heroSpineDir;

    private BattleHeroAnimData _animationData;

    /// <summary>
    /// Vector3.forward serves as the "not yet captured" marker. The first shake stores the resting
    /// local position here, and every later shake restores to it instead of to a mid-shake offset.
    /// </summary>
    private Vector3 _oriPos = Vector3.forward;//保存晃动前spine节点的本地坐标
    private float _shootSpeed = 2500;//子弹发射速度
    private float _upHeight = 300;//击飞高度
    private float _upTime = 0.5f;//击飞上升时间
    private float _dropTime = 0.5f;//击飞下降时间
    /// <summary>
    /// Fly and Drop multiply this by tween time in seconds, so at 1 a 0.5 s rise drifts 0.5 units
    /// sideways.
    /// </summary>
    private float _flySpeedX = 1;//飞行水平速度

    /// <summary>
    /// One tweener per kind of motion. Each is killed before it is replaced so that two tweens
    /// never write the same transform at once.
    /// </summary>
    private Tweener _delayBackTweener;
    private Tweener _doBackTweener;
    private Tweener _flyTweener;
    private Tweener _shakeTweener;

    /// <summary>
    /// Pause in seconds after a ground knock-back before walking back.
    /// </summary>
    private float _attackedOnTheGroundPauseTime = 0.3f;

    public HeroAnimCtrl(Transform trans,int dir)
    {
        _heroTrans = trans;

        _spineUiCtr = ResourceManager.CreateSpine(_heroTrans);
        _effectUiCtrl = ResourceManager.CreateSpine(_heroTrans);

        // Back always returns here, and Drop always lands at this y, so a position change after
        // construction is ignored by both.
        _resetLocalPos = trans.localPosition;
        
        SetHeroDir(dir);
    }

    private void SetHeroDir(int dir)
    {
        _heroSpineDir = dir;
        
        _spineUiCtr.transform.localScale = new Vector3(dir, 1, 1);
        if (_effectUiCtrl != null)
        {
            _effectUiCtrl.transform.localScale = new Vector3(dir, 1, 1);
        }
    }

    public void InitHero(int heroId)
    {
        // A missing model config leaves heroId and the skeleton unchanged.
        var hmc = TableDataHelper.GetHeroModelConfigById(heroId);
        if (hmc == null) return;
        this.heroId = heroId;
        _animationData = BattleDisplayManager.Instance.GetHeroAnimData(hmc.Id);
        
        var spineName = hmc.SpineName;
        var skeletonDataAsset = ResourceManager.GetSpine(spineName);
        var effectAsset = ResourceManager.GetSubSpine("effect", spineName);
        // Recreates the body control if it is missing before Init.
        if (_spineUiCtr == null)
        {
            _spineUiCtr = ResourceManager.CreateSpine(_heroTrans);
        }

        _spineUiCtr.Init(skeletonDataAsset);
        _spineUiCtr.SetDefaultAnim("standby");
        _spineUiCtr.TimeScale = 1;
    }

    /// <summary>
    /// 1、清理trackIndex0动作
    /// 2、播放动作
    /// 3、动作完成后，播放默认动作
    /// </summary>
    /// <param name="name"></param>
    /// <param name="isLoop"></param>
    /// <param name="clear"></param>
    public void PlayAnim(string name, bool isLoop = false,bool clear = false)
    {
        // An unknown name is ignored, so nothing plays and no sound handler is bound.
        if(!_spineUiCtr.HaveAnimation(name)) return;
        
        _spineUiCtr.PlayAnim(name, isLoop, clear);
        // Each play binds the "Audio" event of that animation to sound playback.
        SetCustomEvent(name, PlayAnimSound, "Audio");
    }

    private void PlayAnimSound(Event spineEvent)
    {
        if(spineEvent == null) return;
        if(string.IsNullOrEmpty(spineEvent.String)) return;

        // The event string is a comma list of sound names; for example "hit_a,hit_b" plays both.
        var audioGrpArr = spineEvent.String.Split(',');
        foreach (var audioName in audioGrpArr)
        {
            AudioPlayer.PlayEffect(audioName);
        }
    }
    
    /// <summary>
    /// 是否为无子弹的远程攻击，即有射程，但不使用子弹效果的卡牌
    /// </summary>
    /// <param name="cardConfig"></param>
    /// <param name="animName"></param>
    /// <param name="heroId"></param>
    /// <returns></returns>
    private bool IsNoBulletRangedAttack(CardConfig cardConfig, string animName, int heroId)
    {
        var aec = TableDataHelper.GetActionEffect(cardConfig.ActionEffects.ToInt32(), heroId);
        var animRangeType = _animationData.GetAnimRangeType(animName);
        // The action must be ranged, its action-effect row must exist and it must configure no
        // bullet.
        return animRangeType == ERangeType.Ranged && aec != null && string.IsNullOrEmpty(aec.Bullet); 
    }
    
    /// <summary>
    /// Reads the card's action effect for this hero, and that row's Action names the animation to
    /// play.
    /// </summary>
    public async Task DoAttack(CardConfig cardConfig,HeroAnimCtrl target)
    {
        var aec = TableDataHelper.GetActionEffect(cardConfig.ActionEffects.ToInt32(),heroId);
        var animName = aec.Action;
        var hasAnimData = _animationData.IsContainsAnimData(animName);
        // Without timing data the animation just plays, waits its length converted to milliseconds
        // (1.2 s becomes 1200 ms) and then returns to looping standby without moving.
        if (!hasAnimData)
        {
            Log.Debug(animName + "无配置,检查HeroModel表中动作配置情况");
            this.PlayAnim(animName);
            Debug.LogError("play start ");
            await ETModel.Game.Scene.GetComponent<ETModel.TimerComponent>().WaitAsync((long) (_spineUiCtr.GetAnimLength(animName)*1000));
            Debug.LogError("play end ");
            this.PlayAnim("standby", true, clear: true);
            return;
        }

        bool isMelee = _animationData.GetAnimRangeType(animName) == ERangeType.Melee;
        var isNoBulletRangedAttack = IsNoBulletRangedAttack(cardConfig, animName, heroId);
        
        // These locals are captured by the onHit closure and persist across every hit of this one
        // attack.
        var checkedMultiAttack = false;
        int multiCount = 1;
        int multiIndex = -1;
        var effectId = string.Empty;
        var bullet = string.Empty;
        var hitEffect = string.Empty;

        //英雄卡片
        if (cardConfig.TypeId == 1)
        {
            effectId = aec.AttackEffect;
            hitEffect = aec.HitEffect;
            bullet = aec.Bullet;
        }
        //技能卡片
        else
        {
            var groupAec = TableDataHelper.GetActionEffect(cardConfig.Group, heroId);
            if (groupAec != null)
            {
                effectId = groupAec.AttackEffect;
                hitEffect = groupAec.HitEffect; 
                bullet = groupAec.Bullet;
            }
        }
        
        //卡片的播放逻辑
        if (animName == "buff")
        {
            PlayAnim(animName);
            SetCustomEvent(animName, null, "hit");
            SetCustomEvent(animName, info =>
            {
                if (string.IsNullOrEmpty(effectId)) return;
                var arr = effectId.Split(';');
                foreach (var s in arr)
                {
                    PlayEffect(s.ToInt32());
                }
            }, "effect");
            SetOnComplete(animName, Back);
        }
        else
        {
            Action onHit = () =>
            {
                //检查多段攻击
                if(!checkedMultiAttack)
                {
                    checkedMultiAttack = true;
                    // The hit count is fixed on the first hit. For bullet-less ranged attacks it
                    // comes from the hit effect that Attack_NoBulletRanged set into
                    // CurrentHitEffect just before, and otherwise it is the count of "hit" events
                    // in the playing animation.
                    multiCount = isNoBulletRangedAttack ? this.CurrentHitEffect.HitCount : GetCustomEventCount("hit");
                }
                multiIndex++;
                // The animation name picks the target's reaction. "floor_attack" and any unlisted
                // name cause none.
                switch (animName)
                {
                    case "attack":
                    case "skill":
                        target.BeAttack_OnTheGround();
                        break;
                    case "knock_up":
                        target.Attacked_Ground2Air();
                        break;
                    case "air_attack":
                        target.Attacked_InAir();
                        break;
                    case "floor_attack":
                        break;
                }
            };

            // The bullet-less check comes first, so a ranged animation with no bullet never
            // reaches the bulleted path.
            if (isNoBulletRangedAttack)
            {
                Attack_NoBulletRanged(animName, effectId, hitEffect, target, onHit);
            }
            else if (isMelee)
            {
                Attack_Melee(animName, effectId, hitEffect, target, onHit);
            }
            else
            {
                //远程攻击
                Attack_Ranged(animName, effectId, hitEffect, bullet, target, onHit);
            }
        }
    }

    /// <summary>
    /// Melee类的动作由4个标签组成，action、hit、effect、back
    /// action表示英雄向敌人前进的开始标签，此时会移动英雄位置，距离由HeroModel表中配置的Range字段决定
    /// hit表示标签，播放被击打后的效果，具体播放效果由动作名决定，不同动作，被击打效果不同
    /// effect表示动作播放特效，不同Melee动作配置的特效不同，具体播放效果为AttackEffect字段对应的特效
    /// back表示动作结束的结果标签，英雄将返回原始位置，并播放默认动作
    /// </summary>
    /// <param name="animName"></param>
    /// <param name="effect"></param>
    /// <param name="hitEffect"></param>
    /// <param name="target"></param>
    /// <param name="hitEvent"></param>
    private void Attack_Melee(string animName,string effect,string hitEffect,HeroAnimCtrl target,Action hitEvent)
    {
        // This index is separate from DoAttack's and counts hits within this call for per-hit
        // effect rotation.
        int multiIndex = -1;
        PlayAnim(animName);
        SetCustomEvent(animName, eventInfo =>
        {
            var enemyBones = _animationData.GetEnemyBones(animName);
            //击打的坐标默认为目标中心位置
            Vector3 tarPos = target.LocalPos;
            //优先取配置的击打骨骼位置
            if (enemyBones.Length > 0 && !string.IsNullOrEmpty(enemyBones[0]))
            {
                tarPos = _heroTrans.parent.InverseTransformPoint(target._spineUiCtr.GetBonePosition(enemyBones[0]));
            }

            // The stop point lies Range units short of the target on the attacker's side. For
            // example, attacker at x 0, target at x 500 and Range 150 give a destination x of 350.
            var delta = LocalPos.x < target.LocalPos.x ? -1 : 1;
            var xOff = _animationData.GetAnimRange(animName) * delta;
            tarPos.x += xOff;
            _heroTrans.DOLocalMove(tarPos, _move2TargetTime);
        },"action");
        SetCustomEvent(animName, eventInfo =>
        {
            hitEvent?.Invoke();
            multiIndex++;
            var aceName = TableDataHelper.GetEffectConfigById(hitEffect.ToInt32()).AnimationName;
            var enemyBones = _animationData.GetEnemyBones(animName);
            //特效方向
            var finalDir = _heroSpineDir * target._heroSpineDir;
            var finalDirAngle = _animationData.GetHitEffectRotation(animName, multiIndex);
            // This path indexes the first enemy bone directly, so the animation data must list
            // one.
            var targetPos = target.GetHitPos(enemyBones[0]);
            BattleHelper.ShowEffect2(aceName, target._spineUiCtr.transform, targetPos, finalDir, finalDirAngle);
        },"hit");
        SetCustomEvent(animName, info =>
        {
            if (string.IsNullOrEmpty(effect)) return;
            var arr = effect.Split(';');
            foreach (var s in arr)
            {
                PlayEffect(s.ToInt32());
            }
        },"effect");
        // Melee returns on its own "back" event, not on animation completion.
        SetCustomEvent(animName, eve => Back(), "back");
    }

    /// <summary>
    /// Ranged类的动作
    /// </summary>
    /// <param name="animName"></param>
    /// <param name="effectId"></param>
    /// <param name="hitEffectId"></param>
    /// <param name="bulletEffectId"></param>
    /// <param name="target"></param>
    /// <param name="hitEvent"></param>
    private void Attack_Ranged(string animName,string effectId,string hitEffectId,string bulletEffectId,HeroAnimCtrl target,Action hitEvent)
    {
        int multiIndex = -1;
        
        PlayAnim(animName);
        // Every "hit" event launches its own bullet from the "dandao" bone toward the target's hit
        // position, taken when the bullet is fired.
        SetCustomEvent(animName, eventInfo =>
        {
            OneBullet ob = null;
            var bonesStr = _animationData.GetEnemyBones(animName)[0];
            var targetPos = target.GetHitPos(bonesStr);
            // Declared per hit event, so the attack's hit callback runs at most once per bullet
            // even if the arrival callback fires more than once. The hit effect still shows on
            // every call.
            bool isCalledCallBack = false;
            OneBullet SpawnBullet()
            {
                var bonePos = _spineUiCtr.GetBonePosition("dandao");
                var rotation = bonePos.GetRotation(targetPos);
                
                // With no bullet id no bullet exists, so neither the target reaction nor the hit
                // effect happens for this hit.
                if (string.IsNullOrEmpty(bulletEffectId)) return null;
                var bulAce = TableDataHelper.GetEffectConfigById(bulletEffectId.ToInt32());
                var bulAceName = bulAce.AnimationName;
                ob = BulletPool.GetFromPool(bulAceName);
                ob.SetPosition(bonePos);
                ob.SetRotation(rotation);
                return ob;
            }
                        
            ob = SpawnBullet();
                
            ob?.StartMove(targetPos, _shootSpeed, () =>
            {
                if (!isCalledCallBack)
                {
                    isCalledCallBack = true;
                    hitEvent?.Invoke();
                }
                
                multiIndex++;
                //多段伤害判断
                var finalDir = _heroSpineDir * target._heroSpineDir;
                var finalDirAngle = _animationData.GetHitEffectRotation(animName, multiIndex);
                var ace = TableDataHelper.GetEffectConfigById(hitEffectId.ToInt32());
                var aceName = ace.AnimationName;
                var t = target._spineUiCtr.transform;
                var pos = target.GetHitPos(bonesStr);
                BattleHelper.ShowEffect2(aceName,t,pos,finalDir,finalDirAngle);
            });
        },"hit");
        SetCustomEvent(animName, info =>
        {
            if (string.IsNullOrEmpty(effectId)) return;
            var arr = effectId.Split(';');
            foreach (var s in arr)
            {
                PlayEffect(s.ToInt32());
            }
        },"effect");
        // Bulleted ranged attacks walk back when the animation completes.
        SetOnComplete(animName, Back);
    }
    
    /// <summary>
    /// 没有子弹飞行的远程攻击
    /// </summary>
    /// <param name="animName"></param>
    /// <param name="effectId"></param>
    /// <param name="hitEffectId"></param>
    /// <param name="targetCtrl"></param>
    /// <param name="hitEvent"></param>
    private void Attack_NoBulletRanged(string animName,string effectId,string hitEffectId,HeroAnimCtrl targetCtrl,Action hitEvent)
    {
        PlayAnim(animName);
        var multiIndex = -1; 
        
        //hit标签处理
        //hit接受后可能会需要切换镜头
        SetCustomEvent(animName, eventInfo =>
        {
            var enemyBones = _animationData.GetEnemyBones(animName);

            // Without a hit effect id the target never reacts to this attack.
            if (string.IsNullOrEmpty(hitEffectId))
            {
                return;
            }
            
            var hitEffect = TableDataHelper.GetEffectConfigById(hitEffectId.ToInt32());
            var aceName = hitEffect.AnimationName;
            var oneEffect = EffectPool.GetFromPool(aceName);
            // Published so that DoAttack's hit callback can read its hit count, and cleared when
            // the effect finishes.
            CurrentHitEffect = oneEffect;
            
            Vector3 targetPos = targetCtrl.SpineCenterWorldPos;
            if (enemyBones != null && enemyBones.Length > 0)
            {
                targetPos = targetCtrl.GetHitPos(enemyBones[0]);
            }
            
          //最终特效方向
            oneEffect.SetParent(targetCtrl._spineUiCtr.transform);
            oneEffect.SetPosition(targetPos);
            oneEffect.SetLocalDirection(_heroSpineDir*targetCtrl._heroSpineDir);
            
            oneEffect.PlayWithCustomEvent(() =>
            {
                hitEvent?.Invoke();
                HandleMultiAttack(targetCtrl, multiIndex);
            }, () =>
            {
                //播放完成
                CurrentHitEffect = null;
            });
        },"hit");
            
        SetCustomEvent(animName, info =>
        {
            if (string.IsNullOrEmpty(effectId)) return;
            
            var arr = effectId.Split(';');
            foreach (var s in arr)
            {
                PlayEffect(s.ToInt32());
            }
        },"effect");
        SetOnComplete(animName, Back);
    }
    

    /// <summary>
    /// 控制多段伤害的播放
    /// </summary>
    /// <param name="targetCtrl"></param>
    /// <param name="index"></param>
    internal static void HandleMultiAttack(HeroAnimCtrl targetCtrl, int index)
    {
    }

    /// <summary>
    /// 地面被击打动作
    /// </summary>
    private void BeAttack_OnTheGround()
    {
        PlayAnim("attacked1");
        // After "attacked1" completes, the hero is pushed 30 units sideways: -30 when the
        // direction is 1 and +30 otherwise. It then pauses before walking back.
        SetOnComplete("attacked1", () =>
        {
            var offx = 30;
            if (_heroSpineDir == 1) offx *= -1;
            var curPos = LocalPos;
            curPos.x += offx;
            _heroTrans.localPosition = curPos;
            DelayBack();
        });
    }

    private int _hitNum;

    public OneEffect CurrentHitEffect;
    
    /// <summary>
    /// 空中被击攻击
    /// </summary>
    private void Attacked_InAir()
    {
        // Alternates between the two hurt animations: 0 becomes 1 (attacked1) and 1 becomes 0
        // (attacked2).
        _hitNum++;
        _hitNum %= 2;
        var animName = _hitNum == 1 ? "attacked1" : "attacked2";
        PlayAnim(animName);
        //speedX使水平移动，height使垂直移动，shakeStrength使振动
        var speedX = _heroSpineDir * _flySpeedX;
        // The air hit is a short 0.05 s rise of 80 units. The same duration is used for the shake,
        // which runs on the Spine child so it does not fight the root's flight tween.
        var shakeTime = 0.05f;
        var height = 80;
        Fly(speedX, height, shakeTime, () =>
        {
            PlayAnim("fall");
            Drop(speedX, _dropTime, () =>
            {
                // Landing ends any shake and resets the alternation, so the next air hit starts
                // with attacked1.
                _shakeTweener?.Kill();
                _shakeTweener = null;
                _hitNum = 0;
                PlayAnim("landing");
                SetOnComplete("landing", StandUp);
            });
        });
        var shakeStrength = 5f;
        //被打后震动
        ShakeHero(shakeStrength, shakeTime);
    }

    /// <summary>
    /// 加攻击被地面击打后击飞动作
    /// </summary>
    private void Attacked_Ground2Air()
    {
        PlayAnim("attacked2");
        // A launch resets the alternation so the first follow-up air hit plays attacked1.
        _hitNum = 0;

        var speedX = _heroSpineDir * _flySpeedX;

        var upHeight = 200f;
        Fly(speedX, upHeight, _upTime, () =>
        {
            PlayAnim("fall");
            Drop(speedX, _dropTime, () =>
            {
                _shakeTweener?.Kill();
                _shakeTweener = null;
                PlayAnim("landing");
                SetOnComplete("landing", StandUp);
            });
        });
    }

    /// <summary>
    /// 飞行
    /// </summary>
    /// <param name="speedX"></param>
    /// <param name="height"></param>
    /// <param name="upTime"></param>
    /// <param name="onCompleted"></param>
    private void Fly(float speedX,float height,float upTime, Action onCompleted)
    {
        //运动公式: y = v0y * t - 1/2 * g * t^2
        //获取当前英雄坐标
        var curPos = LocalPos;
        //默认位移
        Vector3 tmpPos = Vector3.zero;
        //初始Y方向分速度
        var v0Y = 2 * height / upTime;
        //重力加速度
        var g = v0Y / upTime;
        // Killing the old flight means a new launch in mid-air restarts from wherever the hero
        // currently is.
        _flyTweener?.Kill();
        // Tweening a value from 0 to upTime over upTime seconds with linear ease makes the tweened
        // value equal to elapsed seconds.
        _flyTweener = DOTween.To(time =>
        {
            tmpPos.x = curPos.x + speedX * time;
            tmpPos.y = curPos.y + v0Y * time - 0.5f * g * time * time;
            _heroTrans.localPosition = tmpPos;
        }, 0, upTime, upTime)
            .SetEase(Ease.Linear)
            .OnComplete(() =>
            {
                _flyTweener = null;
                onCompleted?.Invoke();
            });
    }

    /// <summary>
    /// 做一个延时后再执行返回动作
    /// </summary>
    private void DelayBack()
    {
        _delayBackTweener?.Kill();
        // A 0-to-0 tween serves only as a timer for the pause.
        _delayBackTweener = DOTween.To(value => { }, 0, 0, _attackedOnTheGroundPauseTime)
            .OnComplete(Back);
    }

    private void StandUp()
    {
        var standUpAnimName = "stand_up";
        // A skeleton without "stand_up" walks back at once.
        if (!_spineUiCtr.HaveAnimation(standUpAnimName))
        {
            AfterStandUp();
            return;
        }
        PlayAnim(standUpAnimName);
        SetOnComplete(standUpAnimName, AfterStandUp);
        return;

        void AfterStandUp()
        {
            Back();
        }
    }

    private Vector3 _resetLocalPos;
    private float _move2TargetTime;
    private float _backAnimTime;
    private bool _isOnTheCurve;

    private void Back()
    {
        // Restores normal speed, stops any flight or shake, and walks back to the constructor
        // position before looping standby.
        _spineUiCtr.TimeScale = 1f;
        _flyTweener?.Kill();
        _flyTweener = null;
        _shakeTweener?.Kill();
        _shakeTweener = null;
        // A second Back restarts the walk from the current position instead of running two walks
        // together.
        _doBackTweener?.Kill();
        _doBackTweener = _heroTrans.DOLocalMove(_resetLocalPos, _backAnimTime)
            .OnComplete(() =>
            {
                PlayAnim("standby", true, clear: true);
            });
    }

    /// <summary>
    /// 受到玩家攻击后掉落动作
    /// </summary>
    /// <param name="speedX"></param>
    private void Drop(float speedX, float dropTime, Action onCompleted)
    {
        var curPos = LocalPos;
        Vector3 tmpPos = Vector3.zero;

        // Gravity is chosen so that the fall covers exactly the height above the rest y in
        // dropTime. For example, 200 above rest with 0.5 s gives g 1600, and 0.5*1600*0.25 = 200.
        var v = (2 * (curPos.y - _resetLocalPos.y)) / dropTime;
        //加速度
        var g = v / dropTime;
        // Shares the flight tweener, so a drop replaces any rise still running.
        _flyTweener?.Kill();
        _flyTweener = DOTween.To(time =>
        {
            tmpPos.x = curPos.x + speedX * time;
            tmpPos.y = curPos.y - 0.5f * g * time * time;
            _heroTrans.localPosition = tmpPos;
        }, 0, dropTime, dropTime)
            .SetEase(Ease.Linear)
            .OnComplete(() =>
            {
                _flyTweener = null;
                onCompleted?.Invoke();
            });
    }

    /// <summary>
    /// 受到攻击后，角色晃动：两个入参都用于控制晃动变量
    /// </summary>
    private void ShakeHero(float shakeStrength, float shakeTime)
    {
        // Shakes the body Spine child, not the hero root, so root movement tweens continue
        // underneath.
        var curPos = _spineUiCtr.transform.localPosition;
        if (_oriPos == Vector3.forward)
        {
            _oriPos = curPos;
        }

        _shakeTweener?.Kill();
        _shakeTweener = _spineUiCtr.transform.DOShakePosition(shakeTime, shakeStrength)
            .OnComplete(() =>
            {
                _shakeTweener = null;
                _spineUiCtr.transform.localPosition = _oriPos;
            });
    }

    private void SetOnComplete(string animName,Action onCompleted)
    {
        _spineUiCtr.SetOnComplete(b =>
        {
            // Only completion of the named animation triggers the callback, and others pass
            // through.
            if (!b.Animation.Name.Equals(animName)) return;
            onCompleted?.Invoke();
        });
    }

    /// <summary>
    /// 获取当前动作的自定义事件数量
    /// </summary>
    /// <param name="eventName"></param>
    /// <returns></returns>
    private int GetCustomEventCount(string eventName)
    {
        return _spineUiCtr.GetCustomEventCount(eventName);
    }

    private void SetCustomEvent(string animName, Action<Event> customEvent, params string[] eventKey)
    {
        _spineUiCtr.SetCustomEvent(animName, customEvent, eventKey);
    }
    
    /// <summary>
    /// Caches the last effect skeleton so the effect control is initialised again only when a
    /// different skeleton name is needed.
    /// </summary>
    private SkeletonDataAsset skeletonAsset;

    //效果配置表特效
    private void PlayEffect(int effectId)
    {
        Log.Debug($"播放特效 {effectId}");
        var ace = TableDataHelper.GetEffectConfigById(effectId);
        // A missing config or empty animation name plays nothing.
        if (ace == null || string.IsNullOrEmpty(ace.AnimationName))
        {
            return;
        }
        // Effects with a skeleton name play on the hero's effect Spine control with a sound on its
        // "Audio" event. Others come from the effect pool and play at the hero's origin.
        if (!string.IsNullOrEmpty(ace.SkeletonName))
        {
            if (_effectUiCtrl == null)
            {
                _effectUiCtrl = ResourceManager.CreateSpine(_heroTrans);
                // A newly created effect control takes the hero's current facing.
                _effectUiCtrl.transform.localScale = new Vector3(_heroSpineDir, 1, 1);
            }

            var effectBundleName =
                ResMap.GetBundleName(ace.SkeletonName + "_SkeletonData", EResType.SkeletonData);
            //不能像之前那样直接加载再Init，Init会报错说别人已经init过了
            if (skeletonAsset == null || !skeletonAsset.name.Equals(ace.SkeletonName + "_SkeletonData"))
            {
                skeletonAsset =
                    ResourceManager.GetResource(ace.SkeletonName + "_SkeletonData", effectBundleName) as
                        SkeletonDataAsset;
                
                _effectUiCtrl.Init(skeletonAsset);
            }

            if (skeletonAsset == null)
            {
                Debug.LogError("获取资源失败 " + ace.SkeletonName);
                return;
            }
            Log.Debug($"获取spine {ace.SkeletonName+"_SkeletonData"}");

            _effectUiCtrl.PlayAnim(ace.AnimationName);
            _effectUiCtrl.SetCustomEvent(ace.AnimationName, info =>
            {
                if (!string.IsNullOrEmpty(ace.SoundEffect))
                {
                    AudioPlayer.PlayEffect(ace.SoundEffect);
                }
            }, "Audio");
        }
        else
        {
            var effect = EffectPool.GetFromPool(ace.AnimationName);
            effect.SetParent(_heroTrans);
            effect.SetLocalPosition(Vector3.zero);
            effect.Play();
        }
    }
}
