/*
 * Drives a city's progress display. The write-only DestroyedPopulation and StartingPopulation
 * setters store their values and refresh a slider with the destroyed fraction. The
 * StartingPopulation setter also picks the city sprites for the population tier. Setting
 * DestroyedPopulation also plays a short attack animation when none is already showing.
 * CityDisplayLevel holds the sprite pair and population threshold for each tier.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class CityDisplayLevel
{
    public Sprite CityForeground;
    public Sprite CityBackground;
    public double Population;
}

public class CityView : ViewBase
{
    public Text Txt_Name;

    public Text Txt_StartingPopulation;

    public Slider Bar_Progress;

    public RectTransform AttackEffect;

    public Text Txt_Time;

    public Text Txt_BodyParts;

    public CityDisplayLevel[] CityDisplayLevels;

    private double destroyedPop;
    /// <summary>
    /// Each set refreshes the bar. The animation only starts when the effect is inactive, so hits
    /// that arrive while it plays do not restart it.
    /// </summary>
    public double DestroyedPopulation { set {
            destroyedPop = value;
            if (Bar_Progress != null)
            {
                UpdateProgressBar();
            }

            if (AttackEffect != null && !AttackEffect.gameObject.activeSelf)
            {
                AttackEffect.gameObject.SetActive(true);
                AttackEffect.GetComponent<Animator>().Play("NomAnimation");
                // StopPlayback is called by name after 0.9 seconds and hides the effect again,
                // which lets the next hit replay it.
                Invoke("StopPlayback", 0.9f);
            }
        } }

    private void StopPlayback()
    {
        AttackEffect.gameObject.SetActive(false);
    }

    private double startingPop;
    /// <summary>
    /// Starting at -1 makes the first tier scan begin at index 0. The index only moves forward, so
    /// the display never drops back to an earlier tier.
    /// </summary>
    private int currentLevel = -1;
    public double StartingPopulation
    {
        set
        {
            startingPop = value;
            if (Bar_Progress != null)
            {
                UpdateProgressBar();
                UpdateCityDisplay();
            }

            if (Txt_StartingPopulation != null)
                Txt_StartingPopulation.text = value.ToString("N0");
        }
    }

    private void UpdateProgressBar()
    {
        // Fraction destroyed: 250 destroyed of 1000 starting gives a value of 0.25.
        Bar_Progress.value = (float)(destroyedPop / startingPop);
    }

    private void UpdateCityDisplay()
    {
        // Takes the first entry after currentLevel whose Population is below startingPop, then
        // stops. Each call therefore advances at most one tier. Example: with thresholds 0, 1000
        // and 5000 and a starting population of 3000, the first call picks index 0 and a second
        // call picks index 1.
        for (int i = (currentLevel+1); i < CityDisplayLevels.Length; i++)
        {
            if (startingPop > CityDisplayLevels[i].Population)
            {
                currentLevel = i;
                Bar_Progress.GetComponent<Image>().sprite = CityDisplayLevels[i].CityBackground;
                Bar_Progress.fillRect.GetComponent<Image>().sprite = CityDisplayLevels[i].CityForeground;
                return;
            }
        }
    }
}
