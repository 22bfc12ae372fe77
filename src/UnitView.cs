/*
 * Displays one unit's cost, count and portrait, and publishes the unit's Id on OnInstantProcess or
 * OnBuy, or the Id with an ability id on OnUseAbility, when the matching button is clicked. The
 * portrait starts as the placeholder sprite until ShowUnitPortrait reveals it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class UnitView : ViewBase
{
    public string Id;
    public Image Img_Unit;
    public Image Img_UnlockUnit;
    public Text Txt_Cost;
    public Text Txt_UnlockCost;
    public Text Txt_Count;
    public Button Btn_InstantProcess;
    public Button Btn_Buy;
    public Button Btn_Unlock;
    public Sprite UnitSprite;
    public Sprite UnknownSprite;

    public Subject<string> OnInstantProcess = new Subject<string>();
    public Subject<string> OnBuy = new Subject<string>();
    public Subject<Tuple<string, string>> OnUseAbility = new Subject<Tuple<string, string>>();

    void Start()
    {
        if (Img_Unit != null)
        {
            Img_Unit.sprite = UnknownSprite;
        }

        if (Img_UnlockUnit != null)
        {
            // The unlock image shows the real sprite even while the main portrait is still the
            // placeholder.
            Img_UnlockUnit.sprite = UnitSprite;

        }
    }
    public void OnClick_InstantProcess()
    {
        OnInstantProcess.OnNext(Id);
    }

    public void OnClick_Buy()
    {
        OnBuy.OnNext(Id);
    }

    public void OnClick_UseAbility(string abilityId)
    {
        OnUseAbility.OnNext(new Tuple<string, string>(Id, abilityId));
    }


    public void ShowUnitPortrait(bool show)
    {
        if (Img_Unit != null)
        {
            Img_Unit.sprite = show ? UnitSprite : UnknownSprite;
        }
    }

}
