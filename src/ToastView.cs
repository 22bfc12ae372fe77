using UnityEngine;
using UnityEngine.UI;

public class ToastView : MonoBehaviour {
    public Text Txt_Title;
    public Text Txt_Desc;

    public float TimeToRaise;
    public float TimeToStayUp;

    public Vector2 lowerPosition;
    public Vector2 upperPosition;

    /// <summary>
    /// Hidden, Rising, Showing and Lowering run in that order. Only Update moves Showing to
    /// Lowering.
    /// </summary>
    private State state = State.Hidden;
    private RectTransform rectTransform;

    private float startLoweringTime;

    void Start()
    {
        // Cached here, and TweenUp relies on it, so ShowToast must not run before Start.
        rectTransform = GetComponent<RectTransform>();
    }

    public void ShowToast(string Title, string Message)
    {
        Txt_Title.text = Title;
        Txt_Desc.text = Message;

        //If currently lowering, bring back up
        //If currently up, restart lowering
        //If it hasn't started from rising, calculate when it will start lowering again
        //this makes it feel nicer when new messages come up before the previous ones are gone
        switch (state)
        {
            case State.Hidden:
                TweenUp();
                break;
            case State.Rising:
            case State.Showing: //Reset time to stay up before Lowering
                startLoweringTime = Time.time + TimeToStayUp;
                break;
            // Restarts the rise from lowerPosition, so the toast jumps down before bouncing back
            // up.
            case State.Lowering:
                LeanTween.cancel(gameObject);
                TweenUp();
                break;
        }
    }

    void Update()
    {
        //Start lowering after it has been high enough in the screen for a while
        if (state == State.Showing && Time.time > startLoweringTime)
        {
            TweenDown();
        }
    }

    private void TweenUp()
    {
        state = State.Rising;
        // Both moves take TimeToRaise, and the toast holds for TimeToStayUp after the rise ends.
        // Values of 0.5 and 3 give about 4s on screen.
        LeanTween.move(rectTransform, upperPosition, TimeToRaise).setFrom(lowerPosition).setEase(LeanTweenType.easeOutBounce).setOnComplete(FinishedRising);

    }

    private void TweenDown()
    {
        state = State.Lowering;
        LeanTween.move(rectTransform, lowerPosition, TimeToRaise).setFrom(upperPosition).setEase(LeanTweenType.easeInCubic).setOnComplete(FinishedLowering);
    }

    private void FinishedRising()
    {
        startLoweringTime = Time.time + TimeToStayUp;
        state = State.Showing;
    }

    private void FinishedLowering()
    {
        state = State.Hidden;
    }

    public enum State
    {
        Hidden,
        Rising,
        Showing,
        Lowering
    }



}
