/*
 * Displays an ability's current upgrade and the next one to buy, and forwards buy clicks as a unit
 * and ability id pair through OnBuyNextUpgrade for subscribers to handle.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UniRx;

public class CurrentUpgradeView : MonoBehaviour
{
    //Ids
    public string UnitId;
    public string AbilityId;

    //Upgrade Info
    public Image Img_CurrentUpgrade;
    public Text Txt_Damage;
    public Text Txt_CooldownTime;
    public Text Txt_CritData;
    public TextMeshProUGUI Txt_Cost;

    public Subject<Tuple<string, string>> OnBuyNextUpgrade = new Subject<Tuple<string, string>>();
    public Image Img_NextUpgrade;
    public Text Txt_NextUpgradeName;
    public Text Txt_NextUpgradeEffect;
    public GameObject AbilityLocked;
    public Text Txt_LevelRequirement;
    public Button Btn_Buy;

    /// <summary>
    /// True makes the lock overlay's CanvasGroup visible, interactable and able to catch clicks;
    /// false makes it invisible and lets clicks pass through it.
    /// </summary>
    public void LockAbility(bool lockAbility)
    {
        CanvasGroup canvasGroup = AbilityLocked.GetComponent<CanvasGroup>();

        canvasGroup.alpha = lockAbility ? 1 : 0;
        canvasGroup.blocksRaycasts = lockAbility;
        canvasGroup.interactable = lockAbility;
    }

    public void OnClick_Buy()
    {
        OnBuyNextUpgrade.OnNext(new Tuple<string, string>(UnitId, AbilityId));
    }
}
