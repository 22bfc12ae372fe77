using System;
using UniRx;

/// <summary>
/// One currency of the game. Amount is null until one of the Init overloads runs.
/// </summary>
[Serializable]
public class Currency
{
    public string Id;
    public double StartingAmount;

    public DoubleReactiveProperty Amount { get; private set; }

    public void Init()
    {
        Amount = new DoubleReactiveProperty(StartingAmount);
    }

    public void Init(CurrencySaveData saveData)
    {
        Amount = new DoubleReactiveProperty(saveData.Amount);
    }

    public void Add(double amount)
    {
        Amount.Value += amount;
    }

    public void Spend(double amount)
    {
        Amount.Value -= amount;
    }
}
