/*
 * Shows one industry's cost, count, earnings and progress, and publishes its Id on the buy,
 * process or instant-process subject when the matching button is clicked. The Progress setter only
 * records a target, which Update eases the slider toward each frame, while changes larger than 0.5
 * snap at once. SetState toggles ViewBase.Showing and picks the real or placeholder sprite.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class IndustryView : ViewBase
{
    public string Id;
    public Image Img_Industry;
    public Text Txt_Cost;
    public Text Txt_Count;
    public ConditionalTextFormatter Txt_AmountEarned;
    public Slider Bar_Progress;
    public Button Btn_Buy;
    public Button Btn_Process;
    public Button Btn_InstantProcess;
    public Sprite IndustrySprite;
    public Sprite UnknownSprite;

    /// <summary>
    /// Value the slider is easing toward; Awake seeds it from the slider so Update finds nothing to
    /// animate at first.
    /// </summary>
    private float targetProgress;

    public Subject<string> OnInstantProcess_Industry = new Subject<string>();
    public Subject<string> OnProcess_Industry = new Subject<string>();
    public Subject<string> OnBuy_Industry = new Subject<string>();


    public float Progress
    {
        get { return targetProgress; }
        set
        {
            // Without a slider the value is dropped and the target stays unchanged.
            if (Bar_Progress == null)
            {
                return;
            }

            //Snap To Progress Instantly If Large Progress Given
            if (Mathf.Abs(value - targetProgress) > 0.5f)
            {
                Bar_Progress.value = value;
                targetProgress = value;
            }
            else
            {
                targetProgress = value;
            }
        }
    }

    private void Awake()
    {
        if (Bar_Progress != null)
        {
            targetProgress = Bar_Progress.value;
        }
    }

    private void Update()
    {
        //Ease the bar towards the target progress
        if (Bar_Progress != null && !Mathf.Approximately(Bar_Progress.value, targetProgress))
        {
            // Moves 75% of the remaining gap each frame: from 0.2 toward 0.6 gives 0.5, then
            // 0.575, until Approximately treats the two as equal.
            Bar_Progress.value = Mathf.Lerp(Bar_Progress.value, targetProgress, 0.75f);
        }
    }

    public void SetState(RevealState newState)
    {
        switch (newState)
        {
            case RevealState.Hidden:
                Showing = false;
                break;
            case RevealState.Revealed:
                Showing = true;
                Img_Industry.sprite = IndustrySprite;
                break;
            case RevealState.Unknown:
                Showing = true;
                Img_Industry.sprite = UnknownSprite;
                break;
        }
    }

    public void OnClick_InstantProcess()
    {
        OnInstantProcess_Industry.OnNext(Id);
    }

    public void OnClick_Process()
    {
        OnProcess_Industry.OnNext(Id);
    }

    public void OnClick_Buy()
    {
        OnBuy_Industry.OnNext(Id);
    }
}
