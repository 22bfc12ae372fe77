/*
 * Holds the UI references for one unit's store entry, matched by UnitId: name, level, experience,
 * image and current money text.
 */
using UnityEngine.UI;
using UniRx;
using UnityEngine;
using TMPro;

public class CharacterStoreView : ViewBase
{
    public string UnitId;

    public Text Txt_Name;
    public Text Txt_Level;
    public Text Txt_Xp;
    public Image Img_Unit;
    public TextMeshProUGUI Txt_CurrentMoney;
}
