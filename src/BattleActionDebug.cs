/*
 * A debug scene in which three hero panels each spawn a hero, choose a Spine animation and an
 * attack time, and fire card-driven attacks at one shared monster. Awake loads resources, config
 * tables and the camera, and binds the monster controls. Start then wraps each panel in a HeroCtrl
 * that calls back into Attack. Attacks go into a static queue and play one at a time. The static
 * empty flag is cleared when an attack starts, and CountDown sets it again after the hero's
 * attackTime, then starts the next queued attack.
 */
using Cinemachine;
using ETHotfix;
using ETModel;
using ILRuntime.Runtime;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BattleActionDebug : MonoBehaviour
{
    private const string abName = "preload/other.unity3d";
    private static Queue<HeroCtrl> attackQueue = new Queue<HeroCtrl>();
    public static HeroAnimCtrl AttackTarget;
    public InputField monsterIdInput;
    public Button createMonsterBtn;
    public Button oneKeyAttackBtn;
    public Transform monsterRoot;
    public GameObject heroCtrl0;
    public GameObject heroCtrl1;
    public GameObject heroCtrl2;
    public Transform heroRoot0;
    public Transform heroRoot1;
    public Transform heroRoot2;
    private List<HeroCtrl> HeroCtrls;
    /// <summary>
    /// True when no attack is playing. It starts false, so nothing is dequeued before Start has
    /// built the hero panels.
    /// </summary>
    private static bool empty = false;
    /// <summary>
    /// Seconds the current attack holds the queue. It is overwritten by each attack that starts.
    /// </summary>
    private static float waitTime = 0;

    void Awake()
    {
        ResourcesComponent resourcesComponent = Game.Scene.AddComponent<ResourcesComponent>();
        Game.Scene.AddComponent<TimerComponent>();

        // The bundle is loaded just for ResMap.Init and unloaded right after it.
        resourcesComponent.LoadBundle(abName);
        ResMap.Init();
        resourcesComponent.UnloadBundle(abName);

        ConfigManager.Init();
        TableDataHelper.Init_Hall();
        TableDataHelper.Init_Dungeon();


        CameraManager.Init();

        monsterIdInput = GameObjectHelper.GetGo<InputField>(gameObject, "monsterInput");
        createMonsterBtn = GameObjectHelper.GetGo<Button>(gameObject, "CreateMonster");
        oneKeyAttackBtn = GameObjectHelper.GetGo<Button>(gameObject, "OneKeyButton");

        createMonsterBtn.onClick.AddListener(OnCreateMonster);
        oneKeyAttackBtn.onClick.AddListener(OnOneKeyAttack);
        monsterRoot = GameObjectHelper.GetGo<Transform>(gameObject, "monster");
    }
    void Start()
    {
        HeroCtrls = new List<HeroCtrl>();
        HeroCtrls.Add(new HeroCtrl(heroCtrl0, heroRoot0, Attack));
        HeroCtrls.Add(new HeroCtrl(heroCtrl1, heroRoot1, Attack));
        HeroCtrls.Add(new HeroCtrl(heroCtrl2, heroRoot2, Attack));
        empty = true;
    }
    private void Update()
    {
    }

    /// <summary>
    /// Queues every hero in list order. If none is playing, the first starts at once and the rest
    /// follow as each countdown ends.
    /// </summary>
    private void OnOneKeyAttack()
    {
        for(int i = 0; i < HeroCtrls.Count; i++)
        {
            Attack(HeroCtrls[i]);
        }
    }

    private void OnCreateMonster()
    {
        if (string.IsNullOrEmpty(monsterIdInput.text))
        {
            Debug.LogError("monster id should not be null");
            return;
        }
        int id;
        if (!int.TryParse(monsterIdInput.text, out id))
        {
            Debug.LogError("monster id should be num");
            return;
        }
        // The monster target is created once under monsterRoot with side -1 and then reused; later
        // clicks only reinit it with the new id.
        if (AttackTarget == null)
        {
            AttackTarget = new HeroAnimCtrl(monsterRoot, -1);
        }
        AttackTarget.InitHero(id);
    }
    private void Attack(HeroCtrl hero)
    {
        // Heroes not yet created, or a missing monster, are rejected before queueing, so the queue
        // only holds heroes that have an anim ctrl.
        if (hero.heroAnimCtrl == null || AttackTarget == null)
        {
            Debug.LogError("attacker or beAttacker is null");
            return;
        }
        attackQueue.Enqueue(hero);
        StartAttack();
    }

    private void StartAttack()
    {
        // Only one attack runs at a time. A call while empty is false leaves the hero queued for
        // CountDown to pick up.
        if(attackQueue.Count > 0 && empty)
        {
            var hero = attackQueue.Dequeue();
            empty = false;
            // The hold time comes from the slider, not the animation length. For example, an
            // attackTime of 0.5 blocks the next hero for half a second.
            waitTime = hero.attackTime; 
            hero.heroAnimCtrl?.DoAttack(hero.cardConfig, AttackTarget);
            StartCoroutine(CountDown());
        }
    }
    
    /// <summary>
    /// After waitTime it frees the slot and retries StartAttack, chaining until the queue is empty.
    /// </summary>
    IEnumerator CountDown()
    {
        yield return new WaitForSeconds(waitTime);
        empty = true;
        StartAttack();
    }
}

/// <summary>
/// One hero panel. It wires its inputs to a HeroAnimCtrl at its root, and a valid attack click
/// hands this panel to the callback from the constructor.
/// </summary>
public class HeroCtrl
{
    InputField idInput;
    InputField cardInput;
    Button createBtn;
    Button attackBtn;
    Slider timeSlider;
    Text timeText;
    Dropdown actionDropdown;
    public HeroAnimCtrl heroAnimCtrl;
    Transform heroRoot;
    int animLength = 0;
    public float attackTime = 0;
    public string ActionName;
    public CardConfig cardConfig;
    List<string> animNames = new List<string>();
    Action<HeroCtrl> AttackAction;

    public HeroCtrl(GameObject obj, Transform root, Action<HeroCtrl> attackAction)
    {
        // With a null panel the constructor returns before binding anything, so such a panel never
        // reacts to input.
        if (obj == null)
        {
            Debug.LogError("Hero control GameObject is null");
            return;
        }
        heroRoot = root;
        AttackAction = attackAction;
        idInput = GameObjectHelper.GetGo<InputField>(obj, "InputField");
        cardInput = GameObjectHelper.GetGo<InputField>(obj, "CardInputField");
        createBtn = GameObjectHelper.GetGo<Button>(obj, "Create");
        attackBtn = GameObjectHelper.GetGo<Button>(obj, "Attack");
        timeSlider = GameObjectHelper.GetGo<Slider>(obj, "TimeSlider");
        timeText = GameObjectHelper.GetGo<Text>(obj, "time");
        actionDropdown = GameObjectHelper.GetGo<Dropdown>(obj, "Action");


        createBtn.onClick.AddListener(OnCreateHero);
        attackBtn.onClick.AddListener(OnAttack);
        timeSlider.onValueChanged.AddListener(OnSliderValueChange);
        actionDropdown.onValueChanged.AddListener(OnDropDownChange);

    }

    private void OnDropDownChange(int index)
    {
        ActionName = animNames[index];
        // animLength is the duration in frames at 30 per second; for example, 1.5 s gives 45.
        animLength = (GetSpineAnimDuration(ActionName) * 30).ToInt32();
        timeSlider.value = 0;
    }

    private void OnSliderValueChange(float value)
    {
        if (heroAnimCtrl == null) return;
        // Converts the slider back to seconds: value 0.5 with animLength 45 gives 22.5 / 30 = 0.75
        // s.
        attackTime = value * animLength / 30;
        timeText.text = attackTime.ToString();
    }

    private void OnCreateHero()
    {
        if (string.IsNullOrEmpty(idInput.text))
        {
            Debug.LogError("Hero id should not be null");
            return;
        }
        int id;
        if (!int.TryParse(idInput.text, out id))
        {
            Debug.LogError("Hero id should be num");
            return;
        }
        if (heroAnimCtrl == null)
        {
            heroAnimCtrl = new HeroAnimCtrl(heroRoot, 1);
        }
        heroAnimCtrl.InitHero(id);

        animNames.Clear();
        var anims = heroAnimCtrl._spineUiCtr.anims;
        foreach(var v in anims)
        {
            // Only animations with a positive duration are listed, so dropdown index i maps to
            // animNames[i].
            if(v.Duration > 0)
                animNames.Add(v.Name);
        }
        if(animNames.Count > 0)
            ActionName = animNames[0];

        actionDropdown.ClearOptions();
        actionDropdown.AddOptions(animNames);
        animLength = (GetSpineAnimDuration(ActionName) * 30).ToInt32();

        timeSlider.value = 0;
    }

    /// <summary>
    /// Returns the duration of the first animation with a matching name, or 0 if there is no hero
    /// or no match.
    /// </summary>
    private float GetSpineAnimDuration(string name)
    {
        if (heroAnimCtrl == null) return 0;
        var anims = heroAnimCtrl._spineUiCtr.anims; 
        foreach (var v in anims)
        {
            if (v.Name.Equals(name))
                return v.Duration;
        }
        return 0;
    }

    private void OnAttack()
    {
        int cardId;
        if (!int.TryParse(cardInput.text, out cardId))
        {
            Debug.LogError("Card id should be num");
            return;
        }
        cardConfig = TableDataHelper.GetCardConfigById(cardId);
        if (cardConfig == null)
        {
            Debug.LogError($"获取卡配置失败 {cardId}");
            return;
        }
        if (heroAnimCtrl == null)
        {
            Debug.LogError("attacker or beAttacker is null");
            return;
        }
        // The card's ActionEffects value and the hero id select the action config. Its Action
        // replaces the name picked in the dropdown, and an empty one stops the attack.
        var actionEffectConfig = TableDataHelper.GetActionEffect(cardConfig.ActionEffects.ToInt32(), heroAnimCtrl.heroId);
        ActionName = actionEffectConfig.Action;
        if (string.IsNullOrEmpty(ActionName))
        {
            Debug.LogError($"卡牌未配置动作 {cardId}");
            return;
        }
        AttackAction?.Invoke(this);
    }

}
