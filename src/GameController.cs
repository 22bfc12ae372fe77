using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.Audio;

public class GameController : MonoBehaviour {

    public IdleRpgModel Model;

    public bool ResetSaveData = false;

    public AudioMixer AudioMixer;

    public Subject<IdleRpgModel> OnGameDataLoaded = new Subject<IdleRpgModel>();

    private bool gameDataLoaded = false;
    public double SecondsOfflineOverride = -1; // Can be used to simulate offline accumulation.

    private long maxMonsterLevel = 0;

    void Awake() {
        Application.runInBackground = true;

        if (ResetSaveData)
            PlayerPrefs.DeleteAll();

        GameDataLoader.Load()
            .Subscribe(Init, LoadingError);
    }

    /// <summary>
    /// Order matters: subscriptions are wired before the first enemy loads and before
    /// OnGameDataLoaded fires, so listeners see a fully connected model.
    /// </summary>
    void Init(IdleRpgModel model) {
        Model = model;

        // Pull out some useful properties to make subscription cleaner
        var damage = Model.Currencies.First(c => c.Id == "damage");
        // First throws if the currency list lacks "damage", "xp" or "copper"; data must always
        // define all three.
        var xp = Model.Currencies.First(c => c.Id == "xp");
        var money = Model.Currencies.First(c => c.Id == "copper");

        //Subscribe to changes in enemy damage taken
        damage.Amount.Subscribe(d => model.CurrentEnemy.SetDamage(d));

        //Whenever enemy hp goes below 0 (if enemy is "defeated")
        model.CurrentEnemy.IsAlive.Where(a=>!a).Subscribe(_ => {
            //reset current damage
            damage.Amount.Value = 0;
            //increase number of dead enemies
            Model.EnemiesDefeated.Value++;
            //increase Exp
            xp.Amount.Value += model.CurrentEnemy.GetExperience();
            //give money
            money.Amount.Value += model.CurrentEnemy.GetTreasure();
        });

        //When alive variable is reset (all damage from units is 0 at that point), roll for new enemy to appear.
        //DelayFrame here slows things down before the real work is done. If this is too fast, Money, xp, and level all update, but enemy HP doesn't (and
        // the enemy's death animation doesn't play).
        model.CurrentEnemy.IsAlive.Where(a=>!a).DelayFrame(25, FrameCountType.FixedUpdate).Subscribe(_ => LoadNewEnemy());

        //Setup subscriptions between all units
        foreach (var unit in Model.Units) {
            //subscribe to dps changes
            Currency dmgCurrency = Model.Currencies.First(c => c.Id == unit.OutputCurrencyId);
            // Units earn experience per point of damage dealt, scaled by the current enemy's
            // experience per HP.
            Currency xpCurrency = Model.Currencies.First(c => c.Id == "xp");
            unit.OnAttack.Subscribe(a => {
                dmgCurrency.Add(a.Strength);
                xpCurrency.Add(Model.CurrentEnemy.CurrentExperiencePerHP.Value * a.Strength);
            });
        }

        // Setup subscriptions between units and unit views
        var unitViews = GameObject.FindObjectsOfType<UnitView>();
        foreach(var unitView in unitViews) {
            // Every UnitView in the scene needs a matching unit Id, or First throws and stops
            // initialization.
            var unit = Model.Units.First(i=>i.Id == unitView.Id);
            unitView.OnBuy.Subscribe(OnBuyIndustry);
            unitView.OnInstantProcess.Subscribe(OnInstantProcessUnit);
            unitView.OnUseAbility.Subscribe(a => OnUseAbility(a.Item1, a.Item2));

            var abilityViews = unitView.GetComponentsInChildren<AbilityView>();
            foreach(var abilityView in abilityViews) {
                // Captures unit, so each ability button targets the unit of its own view.
                abilityView.OnActivateAbility.Subscribe(a=>OnUseAbility(unit.Id, a));
            }
        }

        //Establish subscription between upgrade views and Game controller (clicking on the upgrade button
        //triggers a call to the function below.
        var upgradeViews = GameObject.FindObjectsOfType<UpgradeView>();
        foreach (var upgradeView in upgradeViews) {
            upgradeView.OnBuy_Upgrade.Subscribe( v => OnBuyUpgrade(v.Item1, v.Item2, v.Item3));
        }

        //Establish subscription between current upgrade views and Game controller (clicking on the next upgrade button
        //triggers a call to the function below.
        var currentUpgradeViews = GameObject.FindObjectsOfType<CurrentUpgradeView>();
        foreach (var upgradeView in currentUpgradeViews) {
            upgradeView.OnBuyNextUpgrade.Subscribe(v => OnBuyNextUpgrade(v.Item1, v.Item2));
        }

        //Establish subscription between the manager views and the game controller. Clicking on the hire manager button will call
        //OnHireManager function below.
        var managerViews = GameObject.FindObjectsOfType<ManagerView>();
        foreach (var managerView in managerViews) {
            managerView.OnHire_Manager.Subscribe(OnHireManager);
        }

        // If this is a new game, go ahead and load an enemy just so we have something to fight
        if (Model.CurrentEnemy.Id == string.Empty)
            LoadNewEnemy();

        // Completing the subject means late subscribers only get OnCompleted, not the model.
        OnGameDataLoaded.OnNext(Model);
        OnGameDataLoaded.OnCompleted();

        // The Update frame count is checked modulo 500, so saving happens about every 500 frames,
        // about every 8 seconds at 60 fps.
        Observable.EveryUpdate()
            .Where(t=>t%500 == 0)
            .Subscribe(_ => {
                Debug.Log("Saving!");
                GameDataLoader.Save(Model);
            });

        gameDataLoaded = true;

        // Off line accumulation. Grant xp to player (and 10% that amount in "copper" representing
        // money collected from enemy "up" kills while off line.
        var ol = Model.OfflineAccumulation;
        if (SecondsOfflineOverride >= 0)
            ol.LastTimeOffline = SecondsOfflineOverride;
        // Only absences longer than MinAccumulationTime pay out.
        if(ol.LastTimeOffline > ol.MinAccumulationTime) {
            // This is an arbitrary metric, but basic idea is that gains increase with square
            // root of time that the player is away.
            var xpGain = Math.Sqrt(ol.LastTimeOffline / 86400d) * ol.AccumulationRatePerEnemyLevel * Model.CurrentEnemy.CurrentLevel.Value * 86400d;
            // Waiting 50 frames lets views subscribed to OnGameDataLoaded show the currency jump.
            Observable.TimerFrame(50, FrameCountType.Update)
                .Subscribe(_ => {
                    Model.Currencies.First(c => c.Id == "xp").Add(xpGain);
                    // Copper is always one tenth of the offline xp.
                    Model.Currencies.First(c => c.Id == "copper").Add(xpGain / 10d);
                });
        }
    }

    void LoadingError(Exception ex) {
        Debug.LogError("Loading exception: " + ex.ToString());
        OnGameDataLoaded.OnError(ex);
    }

    void Update () {
	}

    public void OnUseAbility(string unitId, string abilityIndex) {
        var  unit = Model.Units.First(i => i.Id == unitId);
        unit.UseAbility(abilityIndex);
    }

    public void OnBuyIndustry(string industryId) {
        
        //Get the unit (that matches the specified id)
        var unit = Model.Units.First(i => i.Id == industryId);
        //get the currency to be spent
        var currency = Model.Currencies.FirstOrDefault(c => c.Id == unit.InputCurrencyId);
        //get the cost to spend
        var cost = unit.CurrentCost.Value;

        //if we can afford it, buy
        if (currency != null && currency.Amount.Value >= cost) {
            // Spend happens before Buy, so the cost read above is the price before the purchase
            // raises it.
            currency.Spend(cost);
            unit.Buy();

            // This is first time the player has unlocked a unit. Send analytics just for fun!
            if(unit.CurrentCount.Value == 1) {
                Debug.Log("Sending analytics: unlockUnit:id_" + unit.Id);
                GA.API.Design.NewEvent("UnlockUnit:" + unit.Id);
            }
        } else {
            Debug.LogWarning("Can't afford attempted purchase. UI should have blocked this attempt.");
        }
    }

    //This is that function that is called when you click on an Upgrade button.
    //Called from Init(): upgradeView.OnBuy_Upgrade.Subscribe(v => OnBuyUpgrade(v.Item1, v.Item2, v.Item3));
    public void OnBuyUpgrade(string unitId, string abilityId, string upgradeId) {
        // Basically arguments are the Id's being passed in, so this is the Id of the Unit associated with clicked upgrade button.
        var u = Model.Units.First(i => i.Id == unitId);
        var a = u.Abilities.First(i => i.Id == abilityId);
        var upgrade = a.Upgrades.First(i => i.Id == upgradeId);
        var currency = Model.Currencies.FirstOrDefault(c => c.Id == upgrade.CostCurrencyId);
        var cost = upgrade.Cost;


        // Already active upgrades are refused even when affordable, so an upgrade can't be bought
        // twice.
        if (currency != null && currency.Amount.Value >= cost && !upgrade.IsActive.Value) {
            currency.Spend(cost);
            u.AddUpgrade(abilityId, upgradeId);
        } else {
            Debug.LogWarning("Can't afford that upgrade!");
        }
    }

    public void OnBuyNextUpgrade(string unitId, string abilityId) {
        var u = Model.Units.First(i => i.Id == unitId);
        var a = u.Abilities.First(i => i.Id == abilityId);
        // Upgrades are bought in list order; the first inactive one is next.
        var nextUpgrade = a.Upgrades.FirstOrDefault(x => !x.IsActive.Value);

        if (nextUpgrade != null) {
            OnBuyUpgrade(u.Id, a.Id, nextUpgrade.Id);
        } else {
            Debug.Log("You have purchased all available upgrades for " + unitId + " " + abilityId);
        }
    }

    public void OnInstantProcessUnit(string unitId) {
        var unit = Model.Units.First(i => i.Id == unitId);
        var currency = Model.Currencies.First(c => c.Id == unit.OutputCurrencyId);
        // Instant profit skips any cost check; it is always granted.
        currency.Add(unit.CurrentInstantProfit.Value);
    }

    public void OnHireManager(string unitId) {
        var unit = Model.Units.First(i => i.Id == unitId);
        var currency = Model.Currencies.FirstOrDefault(c => c.Id == unit.InputCurrencyId);
        var cost = unit.CurrentManagerCost.Value;

        // A unit can have only one manager.
        if (!unit.IsManaged.Value && currency != null && currency.Amount.Value >= cost) {
            currency.Spend(cost);
            unit.HireManager();
        } else {
            Debug.LogWarning("Can't afford attempted purchase. UI should have blocked this attempt.");
        }
    }

    public void MuteMusic(bool mute) {
        // -80 dB effectively silences the mixer group; unmuting sets 1 dB, not 0.
        AudioMixer.SetFloat("MusicVolume", mute ? -80f : 1f);
    }

    public void MuteSound(bool mute) {
        AudioMixer.SetFloat("SoundEffectsVolume", mute ? -80f : 1f);
    }

    /// <summary>
    /// The enemy spawned is picked at random from the enemies whose level range
    /// contains the current enemy level; if none match, from all enemies.
    /// </summary>
    void LoadNewEnemy() {
        var enemyLevel = Model.CurrentEnemy.CurrentLevel.Value;

        // Limit the enemy list to the ones that are for this level player.
        var enemyStats = new List<EnemyStats>(Model.EnemyStats.Where(s => enemyLevel >= s.MinLevel && enemyLevel <= s.MaxLevel));
        // Falls back to every enemy so a level outside all ranges still spawns one; an empty
        // EnemyStats list would still fail on the index.
        if (enemyStats.Count == 0) {
            enemyStats = new List<EnemyStats>(Model.EnemyStats);
        }

        // pick a new enemy randomly from the enemy list
        var nextEnemy = enemyStats[UnityEngine.Random.Range(0, enemyStats.Count)];
        //reset all damage
        Model.Currencies.First(c => c.Id == "damage").Amount.Value = 0;
        //load up the selected enemy
        Model.CurrentEnemy.InjectStats(nextEnemy, Model.EnemiesDefeated.Value);

        // Analytics fire only when a new highest level is reached; maxMonsterLevel starts at 0
        // each session, so the first enemy always reports.
        if(Model.CurrentEnemy.CurrentLevel.Value > maxMonsterLevel) {
            if(Model.CurrentEnemy.CurrentLevel.Value <= 100) {
                // "D3" pads to three digits, e.g. level 7 becomes L007, so levels up to 100 sort
                // as text.
                Debug.Log("Sending analytics: monsterLevelUp2:L_" + Model.CurrentEnemy.CurrentLevel.Value.ToString("D3"));
                // Note that to get these into sortable order we have to prepend some zeroes.
                GA.API.Design.NewEvent("MonsterLevelUp:L" + Model.CurrentEnemy.CurrentLevel.Value.ToString("D3"));
            } else {
                GA.API.Design.NewEvent("MonsterLevelUp:Over100");
            }

            maxMonsterLevel = Model.CurrentEnemy.CurrentLevel.Value;
        }
    }
}
