/*
 * Button view for one ability: clicking it pushes this view's Id through OnActivateAbility, so
 * subscribers know which ability to activate.
 */
using UnityEngine.UI;
using UniRx;

public class AbilityView : ViewBase
{
    public string Id;
    public Subject<string> OnActivateAbility = new Subject<string>();

    public Button Btn_Ability;
    public Text Txt_Strength;
    public Image Img_CooldownBar;
    public Image Img_Ability;

    public void OnClick_Activate()
    {
        OnActivateAbility.OnNext(Id);
    }
}
