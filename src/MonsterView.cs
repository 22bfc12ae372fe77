/*
 * Shows a monster's hit points as text and a bar, and can fade the view out through its
 * CanvasGroup as an observable.
 */
using UniRx;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MonsterView : ViewBase {
    public Text Txt_Hitpoints;
    public Text Txt_MonsterDesc;
    public Slider Bar_Hitpoints;
    public float FadeTime = 1f;

    public double MaxHitpoints
    {
        set
        {
            this.maxHp = value;
            this.CurrentHitpoints = value;
        }
    }

    public double CurrentHitpoints
    {
        set
        {
            Txt_Hitpoints.text = value.ToString("N0");
            // The bar shows the fraction of maxHp left, e.g. 250 of 1000 gives 0.25, so
            // MaxHitpoints must be set before current values.
            Bar_Hitpoints.value = (float)(value / maxHp);
        }
    }

    public double maxHp;

    public IObservable<UniRx.Unit> FadeOut()
    {
        return Observable.FromCoroutine(Fade);
    }

    private IEnumerator Fade()
    {
        var cg = GetComponent<CanvasGroup>();
        do
        {
            cg.alpha -= Time.deltaTime / FadeTime;
            yield return null;

        } while (cg.alpha > 0f);
    }
}
