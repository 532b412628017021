/*
 * Drives the battle debug scene through the text commands of Scenes.Do and checks positions, the
 * current clip on each Spine track 0, spawned effect objects and console text. xUnit makes a new
 * BattleTests for each test, so each test starts with a fresh _log and its own
 * Scenes.Build("battle") call. Parallel runs are turned off because Console output and the Engine
 * stub's object, behaviour and coroutine lists are process-wide static state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class BattleTests
{
    /// <summary>
    /// Gets all Console output; the Debug and AudioSource stubs write there, so tests can assert on
    /// error text and "sound: &lt;clip&gt;" lines.
    /// </summary>
    private readonly StringWriter _log = new StringWriter();

    public BattleTests()
    {
        Console.SetOut(_log);
        Scenes.Build("battle");
    }

    private static void Do(params string[] lines)
    {
        foreach (var line in lines)
        {
            Scenes.Do(line);
        }
    }

    /// <summary>
    /// Makes monster 2001 and then the panel's hero with heroId; the tests call it before any
    /// attack.
    /// </summary>
    private static void Ready(string panel, string heroId)
    {
        Do("type monsterInput 2001", "click CreateMonster", $"type {panel}/InputField {heroId}", $"click {panel}/Create");
    }

    private static void Attack(string panel, string card)
    {
        Do($"type {panel}/CardInputField {card}", $"click {panel}/Attack");
    }

    /// <summary>
    /// Gives the clip name on track 0 of root's Spine child. With no animation state or no current
    /// entry this throws, so the test fails here instead of comparing with null.
    /// </summary>
    private static string Clip(string root)
    {
        return Scenes.Find(root + "/Spine").GetComponent<SkeletonGraphic>().AnimationState.GetCurrent(0).Animation.Name;
    }

    [Fact]
    public void AwakeLoadsTheTablesAndTheCamera()
    {
        Assert.Equal("hero_melee", TableDataHelper.GetHeroModelConfigById(1001).SpineName);
        Assert.Equal("spine.unity3d", ResMap.GetBundleName("monster_SkeletonData", EResType.SkeletonData));
        Assert.NotNull(CameraManager.BattleCamera);
    }

    [Fact]
    public void CreateMonsterPlaysItsStandby()
    {
        Ready("panel0", "1001");
        Assert.Equal("standby", Clip("monster"));
    }

    [Fact]
    public void RefusedIdsAndCardsChangeNothing()
    {
        // An empty id and then a non-numeric one, before any monster exists, leave AttackTarget
        // null. An unknown id after 2001 keeps 2001, and bad cards leave the hero on standby.
        Do("click CreateMonster", "type monsterInput abc", "click CreateMonster");
        Assert.Null(BattleActionDebug.AttackTarget);
        Ready("panel0", "1001");
        Do("type monsterInput 9999", "click CreateMonster");
        Assert.Equal(2001, BattleActionDebug.AttackTarget.heroId);
        Attack("panel0", "x");
        Attack("panel0", "99");
        Do("run 0.5");
        Assert.Equal("standby", Clip("hero0"));
        Assert.Contains("monster id should not be null", _log.ToString());
        Assert.Contains("monster id should be num", _log.ToString());
        Assert.Contains("Card id should be num", _log.ToString());
        Assert.Contains("获取卡配置失败 99", _log.ToString());
    }

    [Fact]
    public void CreateHeroListsTheClipsLongerThanZero()
    {
        Ready("panel0", "1001");
        var options = Scenes.Find("panel0/Action").GetComponent<Dropdown>().options.Select(o => o.text);
        Assert.Equal("standby attack knock_up air_attack floor_attack skill buff victory", string.Join(" ", options));
    }

    [Fact]
    public void SliderShowsTheWaitInSeconds()
    {
        Ready("panel0", "1001");
        Do("pick panel0/Action air_attack", "slide panel0/TimeSlider 0.5");
        Assert.Equal("0.6", Scenes.Find("panel0/time").GetComponent<Text>().text);
    }

    [Fact]
    public void MeleeMovesHitsAndComesBack()
    {
        // The bone is found in world space and the move is local, so the root is moved off zero.
        Do("move Battle 100 50");
        Ready("panel0", "1001");
        Attack("panel0", "1");
        Do("run 0.2");
        // The stub's Vector3 equality is exact per component, so these positions must come out
        // with no rounding error.
        Assert.Equal(new Vector3(150, 80), Scenes.Find("hero0").localPosition);
        Do("run 0.3");
        Assert.Equal("attacked1", Clip("monster"));
        Assert.NotNull(Scenes.Find("hero0/slash"));
        Assert.NotNull(Scenes.Find("monster/Spine/spark"));
        Assert.Contains("sound: slash_sound", _log.ToString());
        Do("run 1");
        Assert.Equal(new Vector3(-300, 150), Scenes.Find("hero0").localPosition);
        Assert.Equal("standby", Clip("hero0"));
    }

    [Fact]
    public void RangedFiresABulletFromDandao()
    {
        Ready("panel1", "1002");
        Attack("panel1", "7");
        Do("run 0.32");
        // After 0.32 seconds the arrow's world x is below -190; 0.3 seconds later the arrow is
        // gone and the monster shows its hit.
        Assert.True(Scenes.Find("arrow").position.x < -190);
        Do("run 0.3");
        Assert.Null(Scenes.Find("arrow"));
        Assert.Equal("attacked1", Clip("monster"));
        Assert.NotNull(Scenes.Find("monster/Spine/spark"));
    }

    [Fact]
    public void RangedWithoutBulletHitsOnTheEffectsHits()
    {
        Ready("panel1", "1002");
        Attack("panel1", "8");
        // At 0.5 seconds the beam is there but the monster has no hit yet; the hit shows by 0.7.
        Do("run 0.5");
        Assert.NotNull(Scenes.Find("monster/Spine/beam"));
        Assert.Equal("standby", Clip("monster"));
        Do("run 0.2");
        Assert.Equal("attacked1", Clip("monster"));
    }

    [Fact]
    public void BuffAndSkillCardsPlayTheirEffects()
    {
        Ready("panel0", "1001");
        Attack("panel0", "5");
        Do("run 0.6");
        // children[1] is chosen by index, so this relies on the order in which children were
        // parented to hero0.
        Assert.Equal("aura", Scenes.Find("hero0").children[1].GetComponent<SkeletonGraphic>().AnimationState.GetCurrent(0).Animation.Name);
        Assert.Contains("sound: aura_sound", _log.ToString());
        Do("run 1");
        Attack("panel0", "9");
        Do("run 0.4");
        Assert.NotNull(Scenes.Find("hero0/slash"));
    }

    [Fact]
    public void ClipWithoutAnimDataWaitsItsLength()
    {
        Ready("panel0", "1001");
        Attack("panel0", "6");
        Do("run 1.1");
        Assert.Equal("victory", Clip("hero0"));
        Do("run 0.2");
        Assert.Equal("standby", Clip("hero0"));
        Assert.Contains("play end", _log.ToString());
    }

    [Fact]
    public void OneKeyAttacksInTurnAfterEachWait()
    {
        Ready("panel0", "1001");
        Ready("panel1", "1002");
        Attack("panel0", "1");
        Attack("panel1", "7");
        // The 3-second run lets both earlier attacks end. Then panel0 is set to the attack clip
        // with a 0.5 wait and OneKey is pressed, so at 0.46 seconds only hero0 is attacking.
        Do("run 3", "pick panel0/Action attack", "slide panel0/TimeSlider 0.5", "click OneKeyButton", "run 0.46");
        Assert.Equal("attack standby", Clip("hero0") + " " + Clip("hero1"));
        Do("run 0.1");
        Assert.Equal("attack", Clip("hero1"));
        Assert.Contains("attacker or beAttacker is null", _log.ToString());
        Do("run 1");
    }

    [Theory]
    [InlineData("1", "standby attacked1 standby")]
    [InlineData("2", "standby attacked2 fall landing stand_up standby")]
    [InlineData("3", "standby attacked1 fall attacked2 fall landing stand_up standby")]
    [InlineData("4", "standby")]
    public void TheClipNameChoosesTheReaction(string card, string clips)
    {
        Ready("panel0", "1001");
        Attack("panel0", card);
        // seen records the monster's clip each time it changes over 150 steps of 0.02 seconds. A
        // clip held across frames appears once, and one that returns after another, as fall does
        // for card 3, appears again.
        var seen = new List<string> { Clip("monster") };
        for (var frame = 0; frame < 150; frame++)
        {
            Do("run 0.02");
            if (Clip("monster") != seen[^1]) seen.Add(Clip("monster"));
        }
        Assert.Equal(clips, string.Join(" ", seen));
    }

    [Fact]
    public void KnockUpLandsAtItsRestHeight()
    {
        Ready("panel0", "1001");
        Attack("panel0", "2");
        var peak = 0f;
        // Stops at landing or after 100 steps, keeping the highest local y. The peak must lie in
        // 190..200, and y must end at 0 to three decimal places.
        for (var frame = 0; frame < 100 && Clip("monster") != "landing"; frame++)
        {
            Do("run 0.02");
            peak = Math.Max(peak, Scenes.Find("monster").localPosition.y);
        }
        Assert.InRange(peak, 190, 200);
        Assert.Equal(0, Scenes.Find("monster").localPosition.y, 3);
    }

    [Fact]
    public void ADelayedBackDuringAKnockUpStopsTheFlight()
    {
        Ready("panel0", "1001");
        Ready("panel1", "1001");
        // panel0 is set to the attack clip with a 0.5 wait, then both heroes attack, panel1 with
        // card 2. After 1.2 seconds the monster must be at (300, 0) on standby.
        Do("pick panel0/Action attack", "slide panel0/TimeSlider 0.5");
        Attack("panel0", "1");
        Attack("panel1", "2");
        Do("run 1.2");
        Assert.Equal(new Vector3(300, 0), Scenes.Find("monster").localPosition);
        Assert.Equal("standby", Clip("monster"));
    }

    [Fact]
    public void ALaterAttackReplacesTheHandlersAndReusesTheEffect()
    {
        Ready("panel0", "1001");
        Attack("panel0", "1");
        Do("run 0.5");
        var slash = Scenes.Find("hero0/slash");
        Do("run 1.5");
        Assert.False(slash.gameObject.activeSelf);
        // The log is cleared so that the single-line check below counts only the second attack's
        // slash sound, and fails if that sound plays twice.
        _log.GetStringBuilder().Clear();
        Attack("panel0", "1");
        Do("run 0.5");
        Assert.Same(slash, Scenes.Find("hero0/slash"));
        Assert.Single(_log.ToString().Split('\n'), line => line.Contains("sound: slash_sound"));
    }
}
