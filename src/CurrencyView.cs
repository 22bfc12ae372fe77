/*
 * Shows a currency amount that arrives already formatted as a string. It writes to the legacy Text
 * label, the TextMeshPro label, or both, depending on which are assigned.
 */
using UnityEngine.UI;
using UnityEngine;
using TMPro;

public class CurrencyView : ViewBase
{
    public string CurrencyId;
    public Text Txt_Amount;
    public TextMeshProUGUI Txt_AmountTM;
    public Slider Bar_Amount;

    public string Amount
    {
        set {
            if (Txt_Amount != null)
                Txt_Amount.text = value;
            if (Txt_AmountTM != null)
             Txt_AmountTM.text = value;
        }
    }

}
