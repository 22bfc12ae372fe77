/*
 * Opens the managers, store, achievements and feedback modals from side menu buttons, forwards the
 * music and sound toggles to the GameController, and submits feedback tagged with the current
 * enemy level.
 */
using UnityEngine;
using UnityEngine.UI;
using HHTools;

public class SideMenuView : ViewBase {
    public ModalView ManagerModal;
    public StoreView StoreModal;
    public ModalView AchievementsModal;
    public ModalView FeedbackModal;
    public InputField Txt_FeedbackInputField;

    public void OnClick_Managers()
    {
        ManagerModal.Showing = true;
    }

    public void OnClick_Store()
    {
        StoreModal.Showing = true;
    }

    public void OnClick_Achievements()
    {
        AchievementsModal.Showing = true;
    }

    public void OnClick_Feedback()
    {
        // Clears any earlier draft so each opening of the feedback modal starts empty.
        Txt_FeedbackInputField.text = string.Empty;
        FeedbackModal.Showing = true;
    }

    public void OnToggle_Music(bool toggle)
    {
        var gc = GameObject.FindObjectOfType<GameController>();
        // A toggle that is on means play, so it is inverted into the mute flag.
        gc.MuteMusic(!toggle);
    }

    public void OnToggle_Sound(bool toggle)
    {
        var gc = GameObject.FindObjectOfType<GameController>();
        gc.MuteSound(!toggle);
    }

    public void OnClick_SendFeedback()
    {
        var model = GameObject.FindObjectOfType<GameController>().Model;
        // For example, enemy level 12 and the text "slow" give "[EL:12] slow".
        string formattedFeedback = string.Format("[EL:{0}] {1}", model.CurrentEnemy.CurrentLevel.Value.ToString(), Txt_FeedbackInputField.text);
        Debug.Log("Sending feedback: " + formattedFeedback);
        StartCoroutine( Feedback.SubmitFeedback(6, 1, formattedFeedback, null, null));
        FeedbackModal.Showing = false;
    }

}
