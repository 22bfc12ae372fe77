/*
 * Binds a loaded game model to the scene's Unity views. Start waits for GameController to publish
 * its data, and Init then wires UniRx subscriptions from the enemy, units, abilities, currencies,
 * upgrades and achievements to text, images, buttons, sounds and effects found in the scene.
 * Almost all data flows one way, from model streams into view fields. The elevator descent is the
 * exception: it pauses every ability while the dungeon UI is hidden and resumes them in the
 * callback handed to Dungeon.LowerElevator. The private helpers format coin, depth, level and
 * experience text and choose achievement pip colours.
 */
using Tools;
using UniRx;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ViewModelAdaptor : MonoBehaviour
{
    const float DescentRate = 4f;
    /// <summary>
    /// Depth units per elevator level, used by DungeonDepthString: level 3 at progress 0.5 gives
    /// 3*8 + 0.5*8 = 28 fathoms.
    /// </summary>
    const float FathomsPerFloor = 8f;
	
    public ToastView ToastView;
	public DungeonView DungeonUIView;
	public HUDView HUDView;
    public Dungeon Dungeon;
    public DamageEffectsView DamageEffectsView;

    MarkovNameGenerator nameGenerator;
    /// <summary>
    /// Assigned in Init; the elevator methods and several subscriptions read it, so they only work
    /// after the data has loaded.
    /// </summary>
    IdleRpgModel model;

    SoundPlayer soundPlayer;

    /// <summary>
    /// Init is the success handler and LoadingError the error handler, so no view is bound until
    /// the game data stream emits a model.
    /// </summary>
    void Start()
    {
        GameController gameController = FindObjectOfType<GameController>();
        gameController.OnGameDataLoaded.Subscribe(Init,LoadingError);

        soundPlayer = FindObjectOfType<SoundPlayer>();
    }

    void Init(IdleRpgModel gameModel)
    {
        model = gameModel;

        Debug.Log("Model ready to rock in the VMA!");

        // DUNGEON STUFF

        var monsterView = DungeonUIView.CurrentMonsters[0];
        // Only the first monster slot and renderer are bound; the current enemy always drives that
        // one view.
        var monsterRender = Dungeon.Monsters[0];

        model.CurrentEnemy.StartingHitPoints.Subscribe(hp => 
        {
            monsterView.MaxHitpoints = hp;
        });
        model.CurrentEnemy.CurrentHitPoints.Subscribe(hp => 
        {
            monsterView.CurrentHitpoints = hp;
        });
        model.CurrentEnemy.EnemySprite.Subscribe(s => 
        {
            monsterRender.sprite = s;
        });

        // The name change is what triggers this text; the level is read at that moment, so a level
        // change alone does not refresh the description.
        model.CurrentEnemy.CurrentName.SubscribeToText(monsterView.Txt_MonsterDesc,
            n => MonsterDescString(n,model.CurrentEnemy.CurrentLevel.Value));

        model.EnemiesDefeated.SubscribeToText(HUDView.Txt_MonstersDestroyed,
            v => v.ToString("N0")
        );

        // Depth text is rebuilt on every elevator progress tick, using whatever elevator level the
        // enemy holds at that time.
        Dungeon.ElevatorProgress.Subscribe(p =>
        {
            HUDView.Txt_Depth.text = DungeonDepthString(p,model.CurrentEnemy.ElevatorLevel.Value);
        });

        // The filter keeps level 0 from starting a descent; positive levels run the elevator
        // sequence.
        model.CurrentEnemy.ElevatorLevel.Where(l => l > 0).Subscribe(l => 
        {
            RunElevatorSequence();
        });

        model.CurrentEnemy.IsAlive.Subscribe(alive => 
        {
            if(!alive)
            {
                monsterView.Showing = false;
                // Treasure is floored to a whole coin count, so 12.9 plays 12 coins.
                Dungeon.PlayCoinExplosion((long)Math.Floor(model.CurrentEnemy.GetTreasure()));
            }
            else
            {
                monsterView.Showing = true;
            }
        });

        // UNITS 

        var background = FindObjectOfType<BackgroundAnimationDriver>();

        // Populate all of the unit UI bits
        foreach(var view in FindObjectsOfType<UnitView>())
        {
            // First throws when no unit has the view's Id, so every UnitView in the scene needs a
            // matching unit.
            var unit = model.Units.First(i => i.Id == view.Id);

            // This may be null; in that case the show-view and show-portrait triggers further down
            // are not wired.
            Currency targetCurrency = model.Currencies.FirstOrDefault(c => c.Id == unit.InputCurrencyId);

            if (view.Txt_Cost != null)
            {
                unit.CurrentCost.SubscribeToText(view.Txt_Cost,v => v.ToString("N0"));
            }
            if(view.Txt_Count != null)
            {
                unit.CurrentCount.SubscribeToText(view.Txt_Count,v=>v.ToString("N0"));
            }

            unit.CurrentCount.Subscribe(c => 
            {
                // The unlock button is visible only while the unit count is zero.
                view.Btn_Unlock.gameObject.SetActive(c == 0);
            });

            unit.CurrentCost.SubscribeToText(view.Txt_UnlockCost, v => v.ToString("N0"));
            
            unit.OnAttack.Subscribe(a =>
            {
                DamageEffectsView.DisplayDamageEffect(a.Strength,a.Critical,false);

                // Pet attacks still show damage numbers but play no dungeon effect.
                if(a.AbilityId != "ability_pet")
                {
                    Dungeon.PlayEffect(a.AttackEffect);
                }
            });

            unit.CurrentCount.Subscribe(a => 
            {
                soundPlayer.PlayRandomSound("LevelUp");
            });

            // The digger total is the sum over all units and is recomputed when any unit's count
            // changes: counts 2 and 3 give AddDigger(5).
            unit.CurrentCount.Subscribe(a => background.AddDigger(model.Units.Sum(u => u.CurrentCount.Value)));

            unit.OnAchievementEarned.Subscribe(a => 
            {
                soundPlayer.PlayRandomSound("Achievement");
            });

            foreach(var abilityView in view.GetComponentsInChildren<AbilityView>())
            {
                // First throws if an AbilityView's Id matches none of the unit's abilities.
                Ability ability = unit.Abilities.First(a => a.Id == abilityView.Id);

                if(abilityView.Txt_Strength != null)
                {
                    ability.CurrentStrength.SubscribeToText(abilityView.Txt_Strength,
                        v => v.ToString("N0")
                    );
                }

                if(abilityView.Btn_Ability != null)
                {
                    ability.Enabled.SubscribeToInteractable(abilityView.Btn_Ability);
                }

                if(abilityView.Img_CooldownBar != null)
                {
                    ability.CooldownProgress.Subscribe(v => 
                    {
                        // The bar fill is inverted from cooldown progress, so progress 0.25 fills
                        // 0.75 of the bar.
                        abilityView.Img_CooldownBar.fillAmount = 1f - v;
                    });
                }

                // The same Enabled stream also drives the button's interactable state above, so a
                // disabled ability is both hidden and unclickable.
                ability.Enabled.Subscribe(e => 
                {
                    abilityView.Showing = e;
                });
            }

            if(targetCurrency != null)
            {
                // The view is shown once the currency first reaches the display threshold; nothing
                // here hides it again.
                targetCurrency.Amount.Where(a => a >= unit.FirstDisplayThreshold).Subscribe(_ => {
                        view.Showing = true;
                });

                // The portrait appears once the first unit becomes affordable.
                targetCurrency.Amount.Where(a => a >= unit.FirstUnitCost).Subscribe(_ => {
                        view.ShowUnitPortrait(true);
                });
            }

        }

// CHARACTER STORE VIEW

            foreach(var view in FindObjectsOfType<CharacterStoreView>())
            {
                var unit = model.Units.First(i => i.Id == view.UnitId);

                // Both currency Ids must exist, or First throws.
                Currency xp = model.Currencies.First(c => c.Id == "xp");
                Currency copper = model.Currencies.First(c => c.Id == "copper");

                // The smoother starts at the current copper amount. Each change only sets its
                // Target, and the money text follows Smoothed, so the shown amount moves toward
                // new values instead of jumping.
                SmoothDouble copperSD = new SmoothDouble(0.45d,copper.Amount.Value);

                copper.Amount.Subscribe(a => copperSD.Target = a);


                view.Txt_Name.text = unit.Name;
                // The level label shows the unit's count.
                unit.CurrentCount.SubscribeToText(view.Txt_Level);

                xp.Amount.SubscribeToText(view.Txt_Xp,a => a.ToString("N0"));

                copperSD.Smoothed.Subscribe(a => 
                {
                    view.Txt_CurrentMoney.text = CopperConverter(a,false,true);
                });
            }

            foreach(var overviewUI in FindObjectsOfType<AchievementOverviewUI>())
            {
                var unit = model.Units.First(u => u.Id == overviewUI.IndustryId);

                foreach(var achievement in unit.Achievements)
                {
                    // Each achievement gets one pip, coloured by type and made opaque once
                    // unlocked.
                    Image pip = overviewUI.AddAchievement();
                    achievement.Unlocked.Subscribe(u => pip.color = AchievementPipColor(achievement.Type, u));
                }
            }

            // Optional bit so we can view them in the designer when fuckin around.
            foreach(var view in FindObjectsOfType<CurrencyView>())
            {
                Currency curr = model.Currencies.First(c => c.Id == view.CurrencyId);

                SmoothDouble sd = new SmoothDouble(0.45d,curr.Amount.Value);

                curr.Amount.Subscribe(a => sd.Target = a);

                // Copper uses the coin format with platinum on its own line, xp is floored, and
                // any other currency is shown with grouped digits.
                switch(curr.Id)
                {
                    case "copper":
                        sd.Smoothed.Subscribe(t => view.Amount = CopperConverter(t,false,true));
                    break;

                    case "xp":
                        sd.Smoothed.Subscribe(t => view.Amount = XpConverter(t));
                    break;

                    default:
                        sd.Smoothed.Subscribe(t => view.Amount = t.ToString("N0"));
                    break;
                }
            }

            foreach(var toastView in FindObjectsOfType<ToastView>())
            {
                foreach(Unit unit in model.Units)
                {
                    unit.OnAchievementEarned.Subscribe(a => 
                    {
                        // The toast shows the achievement name and a description built from the
                        // earning unit's name.
                        ToastView.ShowToast(a.Name,a.GetDescription(unit.Name));
                    });
                }
            }

            // UPGRADE VIEW

            List<UnitUpgrade> searchableUpgrades = new List<UnitUpgrade>();

            foreach(var unit in model.Units)
            {
                foreach(var ability in unit.Abilities)
                {
                    searchableUpgrades.AddRange(ability.Upgrades);
                }
            }

            foreach(var view in FindObjectsOfType<UpgradeView>())
            {
                UnitUpgrade upgrade = searchableUpgrades.First(u => u.Id == view.UpgradeId);
                Currency targetCurr = model.Currencies.First(c => c.Id == upgrade.CostCurrencyId);

                view.Txt_UpgradeName.text = upgrade.Name;

                // The concise format leaves out zero denominations.
                view.Txt_UpgradeCost.text = CopperConverter(upgrade.Cost,true,false);

                // Affordability is checked again on every change in the currency amount.
                targetCurr.Amount.Subscribe(c => view.Btn_BuyUpgrade.interactable = c >= upgrade.Cost);

                upgrade.IsActive.Subscribe(a => view.Img_Obtained.gameObject.SetActive(a));
            }

            // MANAGER VIEW

            foreach(var view in FindObjectsOfType<ManagerView>())
            {
                var unit = model.Units.First(u => u.Id == view.IndustryId);
                var inputCurr = model.Currencies.First(c => c.Id == unit.InputCurrencyId);

                view.Txt_ManagerName.text = unit.ManagerName;

                unit.CurrentManagerCost.SubscribeToText(view.Txt_ManagerCost,
                    v => v.ToString("N0")
                );

                // The manager cost is read when the currency changes, so a change in cost alone
                // does not update the button.
                inputCurr.Amount.Subscribe(c => view.Btn_HireManager.interactable = c >= unit.CurrentManagerCost.Value);
            }

            foreach(var view in FindObjectsOfType<CurrentUpgradeView>())
            {
                var unit = model.Units.First(u => u.Id == view.UnitId);
                var ability = unit.Abilities.First(a => a.Id == view.AbilityId);
                // This is the AbilityUnlock achievement for this ability, if one exists. When it
                // does, the view stays locked until the achievement unlocks and shows its level
                // requirement; otherwise the ability is never locked.
                var lockingAchievement = unit.Achievements.FirstOrDefault(a => a.Type == UpgradeType.AbilityUnlock && a.AbilityId == view.AbilityId);

                ability.CurrentStrength.SubscribeToText(view.Txt_Damage,
                    a => a.ToString("N0"));

                ability.CurrentCooldownTime.SubscribeToText(view.Txt_CooldownTime,
                    a => a.ToString("N0"));

                ability.CurrentIcon.Subscribe(i => 
                {
                    view.Img_CurrentUpgrade.sprite = i;
                });

                // A chance of 15 is shown as "15% (x2)".
                ability.CurrentCritChance.SubscribeToText(view.Txt_CritData,
                    c => c + "% (x2)");

                ability.NextUpgrade.Subscribe(u => 
                {
                    UpdateUpgradeViewNext(view,u);
                });


                
                if(lockingAchievement != null)
                {
                    lockingAchievement.Unlocked.Subscribe(u => view.LockAbility(!u));

                    view.Txt_LevelRequirement.text = "Level " + lockingAchievement.UnlockCount;
                }
                else
                {
                    view.LockAbility(false);
                }
            }
    }
    
    private void LoadingError(Exception ex)
    {
    }

    /// <summary>
    /// A null next upgrade means none are left: the texts are cleared and the buy button is
    /// disabled.
    /// </summary>
    private void UpdateUpgradeViewNext(CurrentUpgradeView view, UnitUpgrade next)
    {
        if(next != null)
        {
            view.Txt_Cost.text = CopperConverter(next.Cost,true,false);
            view.Txt_NextUpgradeName.text = next.Name;
            view.Txt_NextUpgradeEffect.text = "Something!";
            view.Img_NextUpgrade.sprite = next.UpgradeIcon;
        }
        else
        {
            view.Txt_Cost.text = string.Empty;
            view.Txt_NextUpgradeName.text = string.Empty;
            view.Txt_NextUpgradeEffect.text = string.Empty;
            view.Btn_Buy.interactable = false;
        }
    }

    /// <summary>
    /// Pauses every ability of every unit and hides the dungeon UI. FinishElevatorSequence is
    /// passed as the callback, and it undoes both steps in reverse order.
    /// </summary>
    private void RunElevatorSequence()
    {
        model.Units.ForEach(u => 
        {
            u.Abilities.ForEach(a => {
                a.Paused.Value = true;
            });
        });

        DungeonUIView.Showing = false;

        Dungeon.LowerElevator(FinishElevatorSequence);
    }

    private void FinishElevatorSequence()
    {
        DungeonUIView.Showing = true;

        model.Units.ForEach(u => 
        {
            u.Abilities.ForEach(a => {
                a.Paused.Value = false;
            });
        });
    }

    private string MonsterDescString(string name,long level)
    {
        // Produces text such as "Level 1,234 Goblin", with digit grouping from the current
        // culture.
        return string.Format("Level {0} {1}",level.ToString("N0"),name);
    }

    private string DungeonDepthString(float elevatorProgress, long elevatorLevel)
    {
        // Level 2 at progress 0.25 gives 16 + 2 = 18 fathoms; "<sub>" is a rich-text tag for the
        // unit label.
        float fathoms = elevatorLevel * FathomsPerFloor + elevatorProgress * FathomsPerFloor;

        return string.Format("{0} <sub>fathoms",fathoms.ToString("N0"));
    }

    /// <summary>
    /// Splits a copper total into base-100 denominations, taking each pair of digits modulo 100:
    /// 1234567 gives cp 67, sp 45, gp 23 and pp 1. The concise flag is inverted into MoneyString's
    /// full flag.
    /// </summary>
    private string CopperConverter(double v, bool concise,bool platinumLine)
    {
        
        int cp = (int)Math.Floor(v % 100d);
        int sp = (int)Math.Floor(v / 100d % 100d);
        int gp = (int)Math.Floor(v / 10000d % 100d);
        int pp = (int)Math.Floor(v / 1000000d % 100d);

        // Sprites embedded into Helvetica Rounded
        return MoneyString(cp,sp,gp,pp,!concise,platinumLine);
    }

    /// <summary>
    /// In full mode all four denominations are printed, with gold, silver and copper padded to two
    /// digits. Otherwise only non-zero ones are printed, so pp 1, gp 0, sp 5, cp 0 gives
    /// "1&lt;sprite=3&gt; 05&lt;sprite=1&gt; ", and an all-zero amount gives an empty string.
    /// Sprite indices 3 down to 0 run from platinum to copper.
    /// </summary>
    private string MoneyString(int cp, int sp, int gp, int pp,bool full,bool platinumLine)
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();

        if(full || pp > 0)
        {
            sb.Append(pp.ToString("D1")).Append("<sprite=3> ");

            if(platinumLine)
            {
                // The line break after platinum applies only when platinum is printed.
                sb.AppendLine();
            }
        }
        
        if(full || gp > 0)
        {
            sb.Append(gp.ToString("D2")).Append("<sprite=2> ");
        }

        if(full || sp > 0)
        {
            sb.Append(sp.ToString("D2")).Append("<sprite=1> ");
        }
        
        if(full || cp > 0)
        {
            sb.Append(cp.ToString("D2")).Append("<sprite=0> ");
        }

        return sb.ToString();
    }

    private string XpConverter(double v)
    {
        // Fractional xp is floored before grouping, so 1234.9 shows as "1,234".
        return Math.Floor(v).ToString("N0");
    }

    private Color AchievementPipColor(UpgradeType type, bool unlocked)
    {
        // Types without a case below keep Color.clear's black RGB, so after the alpha is set they
        // draw as black pips.
        Color returnColor = Color.clear;

        switch(type)
        {
            case UpgradeType.Cost:
                returnColor = Color.blue;
            break;

            case UpgradeType.InstantProfit:
                returnColor = Color.yellow;
            break;

            case UpgradeType.CooldownTime:
                returnColor = Color.green;
            break;

            case UpgradeType.Profit:
                returnColor = Color.red;
            break;
        }

        // Locked pips are drawn at quarter opacity and unlocked ones fully opaque.
        returnColor.a = unlocked ? 1.0f : 0.25f;

        return returnColor;
    }
}
