/*
 * Publishes IndustryId on OnHire_Manager when the hire control is clicked, leaving the hiring
 * itself to subscribers.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class ManagerView : MonoBehaviour {
    public string IndustryId;
    public Text Txt_ManagerName;
    public Text Txt_ManagerCost;
    public Button Btn_HireManager;

    public Subject<string> OnHire_Manager = new Subject<string>();

    public void OnClick_Manager()
    {
        OnHire_Manager.OnNext(IndustryId);
    }
}
