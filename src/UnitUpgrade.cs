/*
 * A purchasable ability upgrade priced in the currency named by CostCurrencyId. While active, its
 * Bonus is multiplied into matching calculations. IsActive exists only after Init, which starts it
 * at StartActive.
 */
using System;
using UnityEngine;
using UniRx;

[Serializable]
public class UnitUpgrade
{
    public string Id;
    public string Name;
    public string CostCurrencyId;
    public double Cost;
    public UpgradeType Type;
    public double Bonus;
    public bool StartActive;
    public Sprite UpgradeIcon;

    public BoolReactiveProperty IsActive { get; private set; }

    public void Init()
    {
        IsActive = new BoolReactiveProperty(StartActive);
    }

    public void SetActive(bool active)
    {
        IsActive.Value = active;
    }
}
