/*
 * Represents one purchasable upgrade and, on click, publishes the unit, ability and upgrade ids
 * together on OnBuy_Upgrade for subscribers to carry out the purchase.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UniRx;

public class UpgradeView : MonoBehaviour
{
    public string UnitId;
    public string AbilityId;
    public string UpgradeId;
    public Text Txt_UpgradeName;
    public TextMeshProUGUI Txt_UpgradeCost;
    public Button Btn_BuyUpgrade;
    public Image Img_Obtained;

    public Subject<Tuple<string, string, string>> OnBuy_Upgrade = new Subject<Tuple<string, string, string>>();

    public void OnClick_Upgrade()
    {
        OnBuy_Upgrade.OnNext(new Tuple<string, string, string>(UnitId, AbilityId, UpgradeId));
    }
}
