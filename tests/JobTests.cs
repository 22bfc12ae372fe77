/*
 * Each test starts a game session through Play inside a using block, drives it by clicking scene
 * objects by path and by advancing simulated time with Engine.Run or Engine.Frame, then checks
 * model values, texts from Play.Text, visibility, Host.Screen output and the captured log. Ending
 * the block disposes the session before the next one starts. The save tests share one preferences
 * file from Play.TempPrefs across two sessions and delete it afterwards.
 */
using System;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>One test for each job of shared/JOBS.md, played through the host's scenes.</summary>
public class JobTests
{
    /// <summary>
    /// Path prefix of the warrior unit's panel; Slash is the button of its first ability.
    /// </summary>
    const string Warrior = "Canvas/Units/warrior/";
    const string Slash = Warrior + "ability_01/Btn_Ability";

    [Fact]
    public void Splash_FadesIn_LoadsTheGame_AndRemovesItself()
    {
        // The session starts with half a second already played, so the splash has only partly
        // faded in and the game is not yet loaded.
        using (new Play(seconds: 0.5f))
        {
            Assert.InRange(Host.Find("Splash").GetComponent<CanvasGroup>().alpha, 0.4f, 0.6f);
            Assert.Null(Host.Find("GameController"));
            // Six more seconds are enough for the splash and its camera to be removed and
            // GameController to appear.
            Engine.Run(6f);
            Assert.Null(Host.Find("Splash"));
            Assert.Null(Host.Find("SplashCamera"));
            Assert.NotNull(Host.Find("GameController"));
        }
    }

    [Fact]
    public void NewGame_SpawnsAnEnemy_AndFillsTheViews()
    {
        using (var play = new Play())
        {
            Assert.NotEqual(string.Empty, play.Model.CurrentEnemy.Id);
            Assert.Matches("^Level 1 (Rat|Goblin)$", Play.Text("Canvas/Dungeon/Monster/Txt_MonsterDesc"));
            // Hit points are shown with N0 grouping, so the text must match the starting value
            // formatted the same way.
            Assert.Equal(play.Model.CurrentEnemy.StartingHitPoints.Value.ToString("N0"), Play.Text("Canvas/Dungeon/Monster/Txt_Hitpoints"));
            Assert.Equal("0", Play.Text("Canvas/HUD/Txt_MonstersDestroyed"));
            Assert.Equal("1", Play.Text(Warrior + "Txt_Count"));
            Assert.Equal("4", Play.Text(Warrior + "ability_01/Txt_Strength"));
            Assert.Equal("0", Play.Text("Canvas/Currencies/xp/Txt_Amount"));
            Assert.Equal("Warrior", Play.Text("Canvas/Store/warrior/Txt_Name"));
        }
    }

    [Fact]
    public void Combat_AbilityHitsTheEnemy_WithDamageNumberEffectAndXp()
    {
        using (var play = new Play())
        {
            var enemy = play.Model.CurrentEnemy;
            double hitPoints = enemy.CurrentHitPoints.Value;
            play.Click(Slash);
            // One frame is run so the damage number and effect can appear before they are checked.
            Engine.Frame();
            double hit = hitPoints - enemy.CurrentHitPoints.Value;
            // A single click deals either 4 or 8 damage.
            Assert.Contains(hit, new[] { 4d, 8d });
            // Experience is paid per point of damage, e.g. a hit of 4 at 0.25 experience per HP
            // must yield 1 xp, compared to nine decimal places.
            Assert.Equal(hit * enemy.CurrentExperiencePerHP.Value, play.Currency("xp").Amount.Value, 9);
            Assert.Equal(hit.ToString("N0"), Play.Text("Canvas/DamageEffects/DamageNumber(Clone)"));
            Assert.NotNull(Host.Find("Dungeon/EffectOrigin/Slash(Clone)"));
            Assert.Equal((hitPoints - hit).ToString("N0"), Play.Text("Canvas/Dungeon/Monster/Txt_Hitpoints"));
        }
    }

    [Fact]
    public void EnemyDefeated_PaysRewards_BurstsCoins_AndBringsTheNextEnemyLater()
    {
        using (var play = new Play())
        {
            var enemy = play.Model.CurrentEnemy;
            double experience = enemy.GetExperience(), treasure = enemy.GetTreasure();
            play.KillEnemy();
            Assert.False(enemy.IsAlive.Value);
            Assert.Equal(1, play.Model.EnemiesDefeated.Value);
            Assert.Equal(experience, play.Currency("xp").Amount.Value, 9);
            Assert.Equal(treasure, play.Currency("copper").Amount.Value, 9);
            // The cast truncates treasure before the modulo, so 237.9 copper gives 37 and is
            // capped to 15 coins, while 108 copper gives 8 coins.
            Assert.Equal(Math.Min((int)treasure % 100, 15), UnityEngine.Object.FindObjectsOfType<CoinEffect>().Length);
            Assert.False(play.Visible("Canvas/Dungeon/Monster/Txt_MonsterDesc"));
            // The next enemy is not yet back 0.4 s after the kill but is alive by 0.6 s, at level
            // 2.
            Engine.Run(0.4f);
            Assert.False(enemy.IsAlive.Value);
            Engine.Run(0.2f);
            Assert.True(enemy.IsAlive.Value);
            Assert.Equal(2, enemy.CurrentLevel.Value);
            Assert.True(play.Visible("Canvas/Dungeon/Monster/Txt_MonsterDesc"));
            // The analytics name pads the new level to three digits, so level 2 is logged as L002.
            Assert.Contains("Analytics event: MonsterLevelUp:L002", play.Log.ToString());
        }
    }

    [Fact]
    public void Elevator_PausesAbilities_DescendsWithDepth_AndResumes()
    {
        using (var play = new Play())
        {
            // Each kill is followed by 0.6 s so the next enemy has arrived before the next kill;
            // after the fifth the elevator starts.
            for (int i = 0; i < 5; i++)
            {
                play.KillEnemy();
                Engine.Run(0.6f);
            }
            var ability = play.Unit("warrior").Abilities[0];
            Assert.Equal(1, play.Model.CurrentEnemy.ElevatorLevel.Value);
            Assert.True(ability.Paused.Value);
            Assert.False(play.Visible("Canvas/Dungeon/Monster/Txt_MonsterDesc"));
            // 2.1 s into the ride the left door has reached x = 0.
            Engine.Run(2.1f);
            Assert.Equal(0f, Host.Find("Dungeon/LeftDoor").transform.localPosition.x);
            Engine.Run(5f);
            // Midway through the ride the depth text reads between 8 and 12.
            Assert.InRange(float.Parse(Play.Text("Canvas/HUD/Txt_Depth").Split(' ')[0]), 8f, 12f);
            // A click while paused must not start the cooldown.
            play.Click(Slash);
            Assert.False(ability.Cooling);
            // By 18.1 s after the fifth kill, abilities run again, the door is back at x = 10 and
            // the depth reads 16 fathoms.
            Engine.Run(11f);
            Assert.False(ability.Paused.Value);
            Assert.Equal(10f, Host.Find("Dungeon/LeftDoor").transform.localPosition.x);
            Assert.Equal("16 <sub>fathoms", Play.Text("Canvas/HUD/Txt_Depth"));
            Assert.True(play.Visible("Canvas/Dungeon/Monster/Txt_MonsterDesc"));
        }
    }

    [Fact]
    public void BuyOrUnlock_SpendsRaisesCost_UnlocksAchievements_AndRefusesWhenUnaffordable()
    {
        using (var play = new Play())
        {
            var xp = play.Currency("xp");
            // With no xp the purchase is refused: the count stays at 1 and the refusal is logged.
            play.Click(Warrior + "Btn_Buy");
            Assert.Equal(1, play.Unit("warrior").CurrentCount.Value);
            Assert.Contains("Can't afford attempted purchase", play.Log.ToString());

            xp.Add(1000);
            // Unlocking the mage costs 25 xp (1000 to 975) and its next cost then reads 44.
            play.Click("Canvas/Units/mage/Btn_Unlock");
            Assert.Equal(1, play.Unit("mage").CurrentCount.Value);
            Assert.Equal(975, xp.Amount.Value);
            Assert.Equal("44", Play.Text("Canvas/Units/mage/Txt_Cost"));
            Assert.False(Host.Find("Canvas/Units/mage/Btn_Unlock").activeSelf);
            Assert.Contains("Analytics event: UnlockUnit:mage", play.Log.ToString());

            play.Click(Warrior + "Btn_Buy");
            play.Click(Warrior + "Btn_Buy");
            // Each warrior bought multiplies the cost by 1.07: with 1 warrior the buy costs 10.7,
            // with 2 it costs 11.449, leaving 952.851; with 3 the next cost is 12.25, shown as 12.
            Assert.Equal(975 - 10 * 1.07 - 10 * 1.07 * 1.07, xp.Amount.Value, 9);
            Assert.Equal("12", Play.Text(Warrior + "Txt_Cost"));
            // Reaching three warriors pops the Squad achievement toast and plays its sound; the
            // strength text then reads 11.
            Assert.Equal("Squad", Play.Text("Canvas/Toast/Txt_Title"));
            Assert.Equal("The attack power of your Warrior is x2", Play.Text("Canvas/Toast/Txt_Desc"));
            Assert.Contains("Sound: Achievement clip", play.Log.ToString());
            Assert.Equal("11", Play.Text(Warrior + "ability_01/Txt_Strength"));
            // The toast is at y = 20 by 0.6 s, still there at 3.4 s, and back at y = -200 by 4.2
            // s.
            Engine.Run(0.6f);
            Assert.Contains("Canvas/Toast at (0.0, 20.0)", Host.Screen());
            Engine.Run(2.8f);
            Assert.Contains("Canvas/Toast at (0.0, 20.0)", Host.Screen());
            Engine.Run(0.8f);
            Assert.Contains("Canvas/Toast at (0.0, -200.0)", Host.Screen());
        }
    }

    [Fact]
    public void InstantProcess_AddsTheInstantProfitToTheOutputCurrency()
    {
        using (var play = new Play())
        {
            double hitPoints = play.Model.CurrentEnemy.CurrentHitPoints.Value;
            // Instant process adds 3 to the damage currency and takes the same 3 from the enemy's
            // hit points.
            play.Click(Warrior + "Btn_InstantProcess");
            Assert.Equal(3, play.Currency("damage").Amount.Value);
            Assert.Equal(hitPoints - 3, play.Model.CurrentEnemy.CurrentHitPoints.Value);
        }
    }

    [Fact]
    public void Upgrades_AreBoughtInOrder_OnlyOnce_AndUnlockAbilities()
    {
        using (var play = new Play())
        {
            const string page = "Canvas/Store/warrior/";
            var copper = play.Currency("copper");
            var ability = play.Unit("warrior").Abilities[0];
            copper.Add(1000);
            play.Click("Canvas/SideMenu/Btn_Store");
            // Copper costs are written in base-100 denominations with two-digit groups, so the
            // drill's 120 copper reads 01 of sprite 1 and 20 of sprite 0.
            Assert.Equal("01<sprite=1> 20<sprite=0> ", Play.Text(page + "ability_01/warrior_drill/Txt_UpgradeCost"));
            // Sharpen costs 30 copper (1000 to 970) and raises the ability's strength from 4 to 8.
            play.Click(page + "ability_01/warrior_sharpen/Btn_BuyUpgrade");
            Assert.Equal(970, copper.Amount.Value);
            Assert.Equal(8, ability.CurrentStrength.Value);
            Assert.True(Host.Find(page + "ability_01/warrior_sharpen/Img_Obtained").activeSelf);
            Assert.Equal("Sword Drill", Play.Text(page + "ability_01/Txt_NextUpgradeName"));

            // The page's Buy takes the next upgrade in order, the 120-copper drill, which sets the
            // cooldown to 0.75 s.
            play.Click(page + "ability_01/Btn_Buy");
            Assert.Equal(850, copper.Amount.Value);
            Assert.Equal(0.75, ability.CurrentCooldownTime.Value);
            // Sharpen, already owned, is not bought again: copper stays at 850 and the refusal
            // message is logged.
            play.Click(page + "ability_01/warrior_sharpen/Btn_BuyUpgrade");
            Assert.Equal(850, copper.Amount.Value);
            Assert.Contains("Can't afford that upgrade!", play.Log.ToString());

            var locked = Host.Find(page + "ability_02/AbilityLocked").GetComponent<CanvasGroup>();
            Assert.Equal(1f, locked.alpha);
            Assert.False(play.Visible(Warrior + "ability_02/Btn_Ability"));
            // Buying the second ability costs 300 copper and makes its button visible on the unit
            // panel.
            play.Click(page + "ability_02/Btn_Buy");
            Assert.Equal(550, copper.Amount.Value);
            Assert.True(play.Visible(Warrior + "ability_02/Btn_Ability"));

            play.Currency("xp").Add(1000);
            // Nine more warriors, ten in all, make the locked overlay fully transparent.
            for (int i = 0; i < 9; i++) play.Click(Warrior + "Btn_Buy");
            Assert.Equal(0f, locked.alpha);
        }
    }

    [Fact]
    public void Manager_IsHiredOnce_AndItsUnitAttacksAfterEachCooldown()
    {
        using (var play = new Play())
        {
            var warrior = play.Unit("warrior");
            int attacks = 0;
            warrior.OnAttack.Subscribe(_ => attacks++);
            // Hiring the manager costs about 49.5 xp, leaving between 10 and 11 of the 60, and
            // attacks once at once; its button then stays disabled.
            play.Currency("xp").Add(60);
            play.Click("Canvas/SideMenu/Btn_Managers");
            play.Click("Canvas/Managers/warrior/Btn_HireManager");
            Assert.True(warrior.IsManaged.Value);
            Assert.Equal(1, attacks);
            Assert.InRange(play.Currency("xp").Amount.Value, 10, 11);
            Assert.False(Host.Find("Canvas/Managers/warrior/Btn_HireManager").GetComponent<Button>().interactable);
            // In the next 4 s the managed unit attacks twice more on its own.
            Engine.Run(4f);
            Assert.Equal(3, attacks);
        }
    }

    [Fact]
    public void AbilityCooldown_DrainsTheBar_BlocksClicks_AndHaltsWhilePaused()
    {
        using (var play = new Play())
        {
            var ability = play.Unit("warrior").Abilities[0];
            var bar = Host.Find(Warrior + "ability_01/Img_CooldownBar").GetComponent<Image>();
            // A ready ability shows an empty bar.
            Assert.Equal(0f, bar.fillAmount);
            play.Click(Slash);
            // 0.75 s into the cooldown the bar is about half full, which puts the full cooldown
            // near 1.5 s.
            Engine.Run(0.75f);
            Assert.InRange(bar.fillAmount, 0.45f, 0.55f);
            double damage = play.Currency("damage").Amount.Value;
            // A click during the cooldown adds no damage.
            play.Click(Slash);
            Assert.Equal(damage, play.Currency("damage").Amount.Value);

            // While paused the bar does not move over 2 s; after resuming, the remaining 0.75 s
            // runs out within 0.8 s.
            ability.Paused.Value = true;
            Engine.Run(2f);
            Assert.InRange(bar.fillAmount, 0.45f, 0.55f);
            ability.Paused.Value = false;
            Engine.Run(0.8f);
            Assert.Equal(0f, bar.fillAmount);
            Assert.False(ability.Cooling);
            // The portrait click also fires the first ability, while the still-locked second
            // ability's button is not interactable.
            play.Click(Warrior + "Btn_Portrait");
            Assert.True(ability.Cooling);
            Assert.False(Host.Find(Warrior + "ability_02/Btn_Ability").GetComponent<Button>().interactable);
        }
    }

    [Fact]
    public void Autosave_IsLoadedOnRestart()
    {
        string prefs = Play.TempPrefs();
        long level;
        double xp;
        using (var play = new Play(prefs))
        {
            play.Currency("xp").Add(100);
            play.Currency("copper").Add(100);
            play.Click(Warrior + "Btn_Buy");
            play.Click("Canvas/SideMenu/Btn_Store");
            play.Click("Canvas/Store/warrior/ability_01/warrior_sharpen/Btn_BuyUpgrade");
            play.KillEnemy();
            // Nine seconds of play are enough for an autosave, which logs "Saving!"; level and xp
            // are read afterwards and must match after the restart.
            Engine.Run(9f);
            Assert.Contains("Saving!", play.Log.ToString());
            level = play.Model.CurrentEnemy.CurrentLevel.Value;
            xp = play.Currency("xp").Amount.Value;
        }
        // A second session on the same preferences file must restore the count, the upgrade, the
        // kills, the enemy level and the xp.
        using (var play = new Play(prefs))
        {
            var warrior = play.Unit("warrior");
            Assert.Equal(2, warrior.CurrentCount.Value);
            Assert.Equal("warrior_sharpen", warrior.Abilities[0].CurrentUpgrade.Value.Id);
            Assert.Equal(xp, play.Currency("xp").Amount.Value);
            Assert.Equal(1, play.Model.EnemiesDefeated.Value);
            Assert.Equal(level, play.Model.CurrentEnemy.CurrentLevel.Value);
            Assert.Equal("2", Play.Text(Warrior + "Txt_Count"));
        }
        System.IO.File.Delete(prefs);
    }

    [Fact]
    public void OfflineAccumulation_PaysXpAndATenthInCopper_OnlyPastTheMinimum()
    {
        // The session starts 6.5 s in after 3600 s offline; xp is still 0 at that point and is
        // paid during the next second.
        using (var play = new Play(secondsOffline: 3600, seconds: 6.5f))
        {
            Assert.Equal(0, play.Currency("xp").Amount.Value);
            Engine.Run(1f);
            // Gain is sqrt(3600/86400) × 0.01 × 1 × 86400, that is 0.2041 × 864, about 176.4 xp,
            // with a tenth of it, about 17.64, paid in copper.
            double gain = Math.Sqrt(3600 / 86400d) * 0.01 * 1 * 86400d;
            Assert.Equal(gain, play.Currency("xp").Amount.Value, 9);
            Assert.Equal(gain / 10, play.Currency("copper").Amount.Value, 9);
        }
        // Sixty seconds offline is below the minimum, so nothing is paid.
        using (var play = new Play(secondsOffline: 60))
        {
            Engine.Run(1f);
            Assert.Equal(0, play.Currency("xp").Amount.Value);
        }
    }

    [Fact]
    public void SideMenu_OpensPanels_ShowsOneStorePage_AndColoursAchievementPips()
    {
        using (var play = new Play())
        {
            play.Click("Canvas/SideMenu/Btn_Managers");
            Assert.True(play.Visible("Canvas/Managers/warrior/Txt_ManagerName"));
            play.Click("Canvas/SideMenu/Btn_Store");
            Assert.True(play.Visible("Canvas/Store/warrior/Txt_Name"));
            play.Click("Canvas/Store/Btn_Page2");
            Assert.False(play.Visible("Canvas/Store/warrior/Txt_Name"));
            Assert.True(play.Visible("Canvas/Store/mage/Txt_Name"));
            Assert.Equal("0", Play.Text("Canvas/Store/mage/Txt_Level"));
            Assert.Equal("0", Play.Text("Canvas/Store/mage/Txt_Xp"));

            play.Click("Canvas/SideMenu/Btn_Achievements");
            // Each of the five pips starts at alpha 0.25, the first red and the second blue; after
            // two warrior buys the first becomes opaque red.
            var pips = Host.Find("Canvas/Achievements/warrior/Grid").GetComponentsInChildren<Image>();
            Assert.Equal(5, pips.Length);
            Assert.Equal(new Color(1, 0, 0, 0.25f), pips[0].color);
            Assert.Equal(new Color(0, 0, 1, 0.25f), pips[1].color);
            play.Currency("xp").Add(100);
            play.Click(Warrior + "Btn_Buy");
            play.Click(Warrior + "Btn_Buy");
            Assert.Equal(new Color(1, 0, 0, 1), pips[0].color);
            play.Click("Canvas/SideMenu/Btn_Feedback");
            Assert.True(play.Visible("Canvas/Feedback/Btn_Send"));
        }
    }

    [Fact]
    public void Feedback_IsSentWithTheEnemyLevel_AndTheFieldClearsOnOpen()
    {
        using (var play = new Play())
        {
            play.Click("Canvas/SideMenu/Btn_Feedback");
            // Host.Command types the text into the input field.
            Host.Command("type Canvas/Feedback/Txt_FeedbackInputField Too many rats");
            play.Click("Canvas/Feedback/Btn_Send");
            Engine.Frame();
            // The record is prefixed with the enemy level in brackets, here [EL:1].
            Assert.Contains("Feedback record: project 6, category 1: [EL:1] Too many rats", play.Log.ToString());
            Assert.False(play.Visible("Canvas/Feedback/Btn_Send"));
            play.Click("Canvas/SideMenu/Btn_Feedback");
            Assert.Equal("", Host.Find("Canvas/Feedback/Txt_FeedbackInputField").GetComponent<InputField>().text);
        }
    }

    [Fact]
    public void MusicAndSoundToggles_SetTheMixerVolumes()
    {
        using (var play = new Play())
        {
            // Music off, sound off, then music on again; the trailing newline makes each match
            // exact, so -80 is not matched as part of -800.
            play.Click("Canvas/SideMenu/Toggle_Music");
            play.Click("Canvas/SideMenu/Toggle_Sound");
            play.Click("Canvas/SideMenu/Toggle_Music");
            var log = play.Log.ToString();
            Assert.Contains("Mixer: MusicVolume = -80\n", log);
            Assert.Contains("Mixer: SoundEffectsVolume = -80\n", log);
            // The later "MusicVolume = 1" must come after the -80 entry, so the mixer is turned
            // back up.
            Assert.True(log.LastIndexOf("Mixer: MusicVolume = 1\n") > log.IndexOf("Mixer: MusicVolume = -80"));
        }
    }

    [Fact]
    public void CurrencyDisplays_RollToCopperDenominationsAndWholeXp()
    {
        using (var play = new Play())
        {
            play.Currency("copper").Add(1234567);
            play.Currency("xp").Add(1234.7);
            // After one frame the xp text has not yet reached its target, since the display rolls
            // toward it.
            Engine.Frame();
            Assert.NotEqual("1,234", Play.Text("Canvas/Currencies/xp/Txt_Amount"));
            Engine.Run(1f);
            // After a second the xp text shows whole units only, so 1234.7 reads 1,234.
            Assert.Equal("1,234", Play.Text("Canvas/Currencies/xp/Txt_Amount"));
            // 1234567 copper splits into base-100 groups 1, 23, 45 and 67 from sprite 3 down to
            // sprite 0, with a line break after the highest group.
            Assert.Equal("1<sprite=3> \n23<sprite=2> 45<sprite=1> 67<sprite=0> ", Play.Text("Canvas/Currencies/copper/Txt_AmountTM"));
        }
    }

    [Fact]
    public void HudExtras_TimePlayed_DiggersPerUnit_ArmWiggles_AndToastInFront()
    {
        using (var play = new Play())
        {
            Assert.Equal("T: 0.00h", Play.Text("Canvas/HUD/TimePlayed/Txt_TimePlayed"));
            Assert.True(Host.Find("Canvas/Background/Digger1").activeSelf);
            Assert.False(Host.Find("Canvas/Background/Digger2").activeSelf);
            play.Currency("xp").Add(100);
            play.Click(Warrior + "Btn_Buy");
            // A second digger appears once there are two warriors.
            Assert.True(Host.Find("Canvas/Background/Digger2").activeSelf);

            var arms = new[] { "Arm1", "Arm2" }.Select(a => Host.Find("Canvas/Background/" + a).GetComponent<Image>()).ToArray();
            var digger = Host.Find("Canvas/Background/Digger2").GetComponent<Image>();
            bool wiggled = false, dug = false;
            // 1800 frames at 1/60 s are 30 s, and 30/3600 = 0.0083 h, which shows as 0.01h.
            for (int frame = 0; frame < 1800; frame++)
            {
                Engine.Frame();
                wiggled |= arms.Any(a => a.sprite != null && a.sprite.name != "wiggle1");
                dug |= digger.sprite != null && digger.sprite.name != "dig1";
            }
            Assert.True(wiggled);
            Assert.True(dug);
            Assert.Equal("T: 0.01h", Play.Text("Canvas/HUD/TimePlayed/Txt_TimePlayed"));
            var canvas = Host.Find("Canvas").transform;
            // The toast must be the canvas's last child.
            Assert.Equal("Toast", canvas.GetChild(canvas.childCount - 1).name);
        }
    }

    [Fact]
    public void ResetSaveData_StartsFresh()
    {
        string prefs = Play.TempPrefs();
        using (var play = new Play(prefs))
        {
            play.Currency("xp").Add(100);
            play.Click(Warrior + "Btn_Buy");
            // Saves explicitly so the file holds the bought warrior before the reset is tested.
            GameDataLoader.Save(play.Model);
        }
        // With resetSaveData the saved file is not used: the warrior count is back at 1 and xp at
        // 0.
        using (var play = new Play(prefs, resetSaveData: true))
        {
            Assert.Equal(1, play.Unit("warrior").CurrentCount.Value);
            Assert.Equal(0, play.Currency("xp").Amount.Value);
        }
        System.IO.File.Delete(prefs);
    }
}
