/// <summary>
/// Plain copy of a currency's id and amount for saving. The parameterless constructor gives an
/// empty instance to fill field by field.
/// </summary>
public class CurrencySaveData
{
    public string Id;
    public double Amount;

    public CurrencySaveData() {}

    public CurrencySaveData(Currency currency)
    {
        Id = currency.Id;
        Amount = currency.Amount.Value;
    }
}
