/*
 * Checks the game's rules piece by piece. Model tests build a separate model from the data file
 * through NewGame and drive it directly, moving the shared engine clock with Engine.Run or
 * Engine.Frame when timing matters; the enemy-choice test boots the full scenes through Play
 * instead. View components are added bare to new GameObjects with only the fields a check needs,
 * and are judged by their UI components. Expected values are written as the formulas they come
 * from.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LitJson;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The rules that the jobs rest on, part by part.</summary>
public class RulesTests
{
    /// <summary>
    /// Resets the engine so nothing from an earlier test carries over, then parses the data file
    /// with LitJson and initialises it without save data; each call gives a separate model, which
    /// the save tests also use as the restore target.
    /// </summary>
    static IdleRpgModel NewGame()
    {
        Engine.Reset();
        var model = JsonMapper.ToObject<IdleRpgModel>(File.ReadAllText(Scenes.DataFile));
        model.Init();
        return model;
    }

    [Fact]
    public void UnitCostStrengthAndCooldown_FollowCountUpgradesAndAchievements()
    {
        var model = NewGame();
        var warrior = model.Units[0];
        var slash = warrior.Abilities[0];
        Assert.Equal(25, model.Units[1].CurrentCost.Value);
        Assert.Equal(10 * 1.07, warrior.CurrentCost.Value, 9);
        Assert.Equal(4, slash.CurrentStrength.Value, 9);
        for (int i = 0; i < 4; i++) warrior.Buy();
        // The warrior starts with one unit (one buy later the save test restores a count of 2), so
        // four buys make five: 10·1.07^5 ≈ 14.03, times the expected 0.9 is about 12.62; slash
        // strength likewise expects 4·1.8·2 = 14.4, doubled to 28.8 by the two upgrades.
        Assert.Equal(10 * Math.Pow(1.07, 5) * 0.9, warrior.CurrentCost.Value, 9);
        Assert.Equal(4 * (1 + 4 / 5d) * 2, slash.CurrentStrength.Value, 9);
        warrior.AddUpgrade("ability_01", "warrior_sharpen");
        warrior.AddUpgrade("ability_01", "warrior_drill");
        Assert.Equal(4 * (1 + 4 / 5d) * 4, slash.CurrentStrength.Value, 9);
        Assert.Equal(0.75, slash.CurrentCooldownTime.Value, 9);
        Assert.Equal("warrior_barter", slash.NextUpgrade.Value.Id);
    }

    [Fact]
    public void Achievements_UnlockOnceWhenReached_AndFromASavedCountAlone()
    {
        var model = NewGame();
        var warrior = model.Units[0];
        var earned = new List<string>();
        warrior.OnAchievementEarned.Subscribe(a => earned.Add(a.Id));
        for (int i = 0; i < 10; i++) warrior.Buy();
        Assert.Equal(new[] { "warrior_a1", "warrior_a2", "warrior_a3" }, earned);
        Assert.True(warrior.Abilities[1].Enabled.Value);

        var save = model.GetSaveData();
        var restored = NewGame();
        // The restored model is a fresh NewGame fed only the save, so its unlocked flags and the
        // enabled second ability must come from the saved count, not from replaying the buys.
        restored.Init(save);
        Assert.Equal(new[] { true, true, true, false, false }, restored.Units[0].Achievements.Select(a => a.Unlocked.Value));
        Assert.True(restored.Units[0].Abilities[1].Enabled.Value);
    }

    [Fact]
    public void Attacks_CritByChance_AndUnknownAbilitiesAreRefused()
    {
        var model = NewGame();
        var warrior = model.Units[0];
        var mage = model.Units[1];
        // A crit chance of 2 makes the crit certain, doubling the slash strength of 4 to 8.
        warrior.Abilities[0].CurrentCritChance.Value = 2f;
        var attacks = new List<Attack>();
        warrior.OnAttack.Subscribe(attacks.Add);
        mage.OnAttack.Subscribe(attacks.Add);
        warrior.UseAbility("ability_01");
        mage.UseAbility("ability_pet");
        // An id no ability has produces no attack, hence only two entries; the mage pet hits for
        // 3·0.75 = 2.25 without a crit.
        warrior.UseAbility("ability_99");
        Assert.Equal(2, attacks.Count);
        Assert.True(attacks[0].Critical);
        Assert.Equal(8, attacks[0].Strength);
        Assert.False(attacks[1].Critical);
        Assert.Equal(3 * (1 - 1 / 4d), attacks[1].Strength);
    }

    [Fact]
    public void Ability_ActivatesOnlyEnabledUnpausedAndReady_AndRepeatsWhenAutomated()
    {
        var model = NewGame();
        var warrior = model.Units[0];
        var slash = warrior.Abilities[0];
        int attacks = 0;
        warrior.OnAttack.Subscribe(_ => attacks++);
        // The second ability is not yet enabled on a new game, so activating it must not attack.
        warrior.Abilities[1].Activate();
        slash.Paused.Value = true;
        slash.Activate();
        Assert.Equal(0, attacks);
        slash.Paused.Value = false;
        slash.Activate();
        // The second call lands while the slash is still cooling and is ignored, so only one
        // attack counts.
        slash.Activate();
        Assert.Equal(1, attacks);
        Engine.Run(1.6f);
        Assert.False(slash.Cooling);
        Assert.Equal(1f, slash.CooldownProgress.Value);
        Assert.Equal(1, attacks);

        slash.Paused.Value = true;
        // Hiring while paused automates the slash without attacking; unpausing fires it at once,
        // each further cooldown fires it again, and pausing stops the cycle.
        warrior.HireManager();
        Assert.Equal(1, attacks);
        slash.Paused.Value = false;
        Assert.Equal(2, attacks);
        Engine.Run(1.6f);
        Assert.Equal(3, attacks);
        slash.Paused.Value = true;
        Engine.Run(5f);
        Assert.Equal(3, attacks);
    }

    [Fact]
    public void Enemy_GrowsWithLevel_DiesOnce_NeverRevives_AndNeedsHitPointsToDie()
    {
        var enemy = NewGame().CurrentEnemy;
        var rat = JsonMapper.ToObject<IdleRpgModel>(File.ReadAllText(Scenes.DataFile)).EnemyStats[0];
        enemy.SetDamage(0);
        Assert.True(enemy.IsAlive.Value);
        int deaths = 0, names = 0;
        // Counting only false values means repeated lethal damage must not report a second death.
        enemy.IsAlive.Where(a => !a).Subscribe(_ => deaths++);
        enemy.CurrentName.Subscribe(_ => names++);

        // Injecting at 2 gives level 3, where hit points, experience and treasure each scale by
        // 1.15² = 1.3225: 26.45 hit points, 6.6125 experience and 15.87 treasure, leaving 16.45
        // after 10 damage.
        enemy.InjectStats(rat, 2);
        Assert.Equal(3, enemy.CurrentLevel.Value);
        Assert.Equal(20 * 1.15 * 1.15, enemy.StartingHitPoints.Value, 9);
        Assert.Equal(5 * 1.15 * 1.15, enemy.GetExperience(), 9);
        Assert.Equal(12 * 1.15 * 1.15, enemy.GetTreasure(), 9);
        enemy.SetDamage(10);
        Assert.Equal(20 * 1.15 * 1.15 - 10, enemy.CurrentHitPoints.Value, 9);
        // Damage past the hit points clamps them at 0, and setting damage to 0 afterwards does not
        // revive the enemy.
        enemy.SetDamage(100);
        enemy.SetDamage(200);
        enemy.SetDamage(0);
        Assert.False(enemy.IsAlive.Value);
        Assert.Equal(0, enemy.CurrentHitPoints.Value);
        Assert.Equal(1, deaths);

        enemy.InjectStats(rat, 4);
        Assert.Equal(0, enemy.ElevatorLevel.Value);
        enemy.InjectStats(rat, 5);
        Assert.Equal(1, enemy.ElevatorLevel.Value);
        Assert.Equal(4, names);
    }

    [Fact]
    public void NextEnemy_IsChosenByLevelRange_OrFromAllWhenNoneFits()
    {
        using (var play = new Play())
        {
            var enemy = play.Model.CurrentEnemy;
            for (int i = 0; i < 5; i++)
            {
                play.KillEnemy();
                Engine.Run(0.6f);
                Assert.Contains(enemy.Id, new[] { "rat", "goblin" });
            }
            // With only the dragon left there is no other candidate, so the sixth kill, reaching
            // level 7, must still pick it.
            play.Model.EnemyStats.RemoveAll(s => s.Id != "dragon");
            play.KillEnemy();
            Engine.Run(0.6f);
            Assert.Equal("dragon", enemy.Id);
            Assert.Equal(7, enemy.CurrentLevel.Value);
        }
    }

    [Fact]
    public void SaveData_RoundTripsThroughLitJson_AndRestoresTheGame()
    {
        var model = NewGame();
        var warrior = model.Units[0];
        model.Currencies[1].Add(123.5);
        warrior.Buy();
        warrior.AddUpgrade("ability_01", "warrior_sharpen");
        warrior.HireManager();
        Engine.Run(0.5f);
        model.CurrentEnemy.InjectStats(model.EnemyStats[2], 7);
        model.CurrentEnemy.SetDamage(10);
        model.EnemiesDefeated.Value = 7;
        // Serialising to JSON text and back checks that the saved fields survive LitJson; moving
        // the timestamp back 7200 s makes the restore see two hours offline, read back with a few
        // seconds of slack.
        var save = JsonMapper.ToObject<SaveData>(JsonMapper.ToJson(model.GetSaveData()));
        save.Timestamp -= 7200;

        var restored = NewGame();
        restored.Init(save);
        var slash = restored.Units[0].Abilities[0];
        Assert.Equal(2, restored.Units[0].CurrentCount.Value);
        Assert.Equal("warrior_sharpen", slash.CurrentUpgrade.Value.Id);
        Assert.Equal("warrior_drill", slash.NextUpgrade.Value.Id);
        Assert.True(slash.Automated.Value);
        // The 0.5 s run before saving left the automated slash partway through a cooldown, and the
        // restored one resumes there instead of starting over.
        Assert.True(slash.Cooling);
        Assert.InRange(slash.CooldownProgress.Value, 0.3f, 0.4f);
        Assert.Equal(123.5, restored.Currencies[1].Amount.Value);
        // Injecting EnemyStats[2] at 7 gave a level-8 skeleton, and the 10 damage carries over
        // against the restored starting hit points.
        Assert.Equal("skeleton", restored.CurrentEnemy.Id);
        Assert.Equal(8, restored.CurrentEnemy.CurrentLevel.Value);
        Assert.Equal(restored.CurrentEnemy.StartingHitPoints.Value - 10, restored.CurrentEnemy.CurrentHitPoints.Value, 9);
        Assert.Equal(7, restored.EnemiesDefeated.Value);
        Assert.InRange(restored.OfflineAccumulation.LastTimeOffline, 7199, 7202);
    }

    [Fact]
    public void ConditionalTextFormatter_UsesTheFirstRangeHoldingTheValue_WithBoundsExcluded()
    {
        Engine.Reset();
        var formatter = new GameObject("Formatter").AddComponent<ConditionalTextFormatter>();
        var text = formatter.GetComponent<Text>();
        formatter.Prefix = "$";
        formatter.DefaultFormat = "N0";
        formatter.Conditions.Add(new FormatRange { Min = 1000, Max = 1e6, Divisor = 1000, Formatter = "N1", Postfix = "K" });
        formatter.Conditions.Add(new FormatRange { Min = 1e5, Max = 1e9, Divisor = 1e6, Formatter = "N2", Postfix = "M" });
        // 12345 lies only in the first range: 12345/1000 = 12.345, shown with N1 as 12.3 plus K.
        // 1000 sits on the first Min, which is excluded, so the default N0 applies; 500000 lies in
        // both ranges and the first listed wins; 2e6 lies only in the second, giving 2.00M.
        formatter.Value = 12345;
        Assert.Equal("$12.3K", text.text);
        formatter.Value = 1000;
        Assert.Equal("$1,000", text.text);
        formatter.Value = 500000;
        Assert.Equal("$500.0K", text.text);
        formatter.Value = 2e6;
        Assert.Equal("$2.00M", text.text);
        // With roll-up on, the text moves toward Target over time: one frame takes it from 2.00M
        // to 2.20M, and ten seconds reach 4.00M.
        formatter.RollUp = true;
        formatter.Target = 4e6;
        Engine.Frame();
        Assert.Equal("$2.20M", text.text);
        Engine.Run(10f);
        Assert.Equal("$4.00M", text.text);
    }

    [Fact]
    public void StoreController_SendsAPageOnlyWhenItChanges()
    {
        Engine.Reset();
        var store = new GameObject("Store").AddComponent<StoreController>();
        var pages = new List<int>();
        store.OnSelectedPageChanged.Subscribe(pages.Add);
        // Repeating the selected page sends nothing, but returning to page 0 after page 2 is a
        // change and is sent again.
        store.OnClick_PageSelect(0);
        store.OnClick_PageSelect(0);
        store.OnClick_PageSelect(2);
        store.OnClick_PageSelect(0);
        Assert.Equal(new[] { 0, 2, 0 }, pages);
    }

    [Fact]
    public void IndustryView_ShowsItsRevealState_AndEasesOrSnapsItsProgress()
    {
        Engine.Reset();
        var industry = new GameObject("Industry").AddComponent<IndustryView>();
        industry.Img_Industry = industry.gameObject.AddComponent<Image>();
        industry.IndustrySprite = new Sprite();
        industry.UnknownSprite = new Sprite();
        // Unknown shows the placeholder sprite; Revealed swaps in the industry art at full
        // opacity, while Hidden fades the group to 0.
        industry.SetState(RevealState.Unknown);
        Assert.Same(industry.UnknownSprite, industry.Img_Industry.sprite);
        industry.SetState(RevealState.Revealed);
        Assert.Same(industry.IndustrySprite, industry.Img_Industry.sprite);
        Assert.Equal(1f, industry.GetComponent<CanvasGroup>().alpha);
        industry.SetState(RevealState.Hidden);
        Assert.Equal(0f, industry.GetComponent<CanvasGroup>().alpha);

        industry.Bar_Progress = new GameObject("Bar").AddComponent<Slider>();
        // Setting 0.4 leaves the bar untouched until a frame passes, which eases it to 0.3,
        // whereas 0.95 reaches the bar at once with no frame.
        industry.Progress = 0.4f;
        Assert.Equal(0f, industry.Bar_Progress.value);
        Engine.Frame();
        Assert.Equal(0.3f, industry.Bar_Progress.value, 5);
        industry.Progress = 0.95f;
        Assert.Equal(0.95f, industry.Bar_Progress.value);
    }

    [Fact]
    public void UpgradeProgressBar_TakesTheNextPowerOfTenAsItsMaximum()
    {
        Engine.Reset();
        var bar = new GameObject("Upgrade").AddComponent<UpgradeProgressBar>();
        bar.Bar_Progress = bar.gameObject.AddComponent<Slider>();
        var steps = new[] { 9.9, 10, 250, 9999, 1e6 };
        // Select is lazy, so the assertion's enumeration drives the calls, each ValueChanged
        // running just before its maximum is read. 9.9 gives 10, while an exact 10 moves up to
        // 100.
        var maxima = steps.Select(v => { bar.ValueChanged(v); return bar.Bar_Progress.maxValue; });
        Assert.Equal(new[] { 10f, 100f, 1000f, 10000f, 100000f }, maxima);
    }

    [Fact]
    public void CityView_FillsByDestroyedPopulation_StepsItsArtForward_AndPlaysTheAttackOnce()
    {
        Engine.Reset();
        var city = new GameObject("City").AddComponent<CityView>();
        city.Bar_Progress = new GameObject("Bar").AddComponent<Slider>();
        var background = city.Bar_Progress.gameObject.AddComponent<Image>();
        city.Bar_Progress.fillRect = new GameObject("Fill").AddComponent<RectTransform>();
        var foreground = city.Bar_Progress.fillRect.gameObject.AddComponent<Image>();
        // The bar's own Image is the background and the fill's Image the foreground, which is
        // where the level sprites are checked.
        city.CityDisplayLevels = new[] { 0, 1000, 5000 }.Select(p => new CityDisplayLevel { Population = p, CityBackground = new Sprite(), CityForeground = new Sprite() }).ToArray();
        city.StartingPopulation = 2000;
        Assert.Same(city.CityDisplayLevels[0].CityBackground, background.sprite);
        city.StartingPopulation = 8000;
        Assert.Same(city.CityDisplayLevels[1].CityForeground, foreground.sprite);

        city.AttackEffect = new GameObject("Nom").AddComponent<RectTransform>();
        city.AttackEffect.gameObject.AddComponent<Animator>();
        city.AttackEffect.gameObject.SetActive(false);
        // 2000 destroyed out of a starting 8000 fills the bar to 0.25 and turns on the inactive
        // attack effect, which is off again one second later.
        city.DestroyedPopulation = 2000;
        Assert.Equal(0.25f, city.Bar_Progress.value);
        Assert.True(city.AttackEffect.gameObject.activeSelf);
        Engine.Run(1f);
        Assert.False(city.AttackEffect.gameObject.activeSelf);
    }
}
