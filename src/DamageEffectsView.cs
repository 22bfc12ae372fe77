/*
 * Spawns a floating damage number under this object's transform, styles it for critical hits, and
 * lets LeanTween drift it upward and destroy it when the move ends.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DamageEffectsView : MonoBehaviour
{
    public GameObject DamageEffectPrefab;

    public Vector2 startPos;

    public void DisplayDamageEffect(double damage, bool critical, bool hitParticle)
    {
        GameObject go      = GameObject.Instantiate<GameObject>(DamageEffectPrefab);
        RectTransform rect = go.GetComponent<RectTransform>();
        go.transform.SetParent(transform);

        //Settings
        go.transform.localScale = critical ? Vector3.one * 1.5f : Vector3.one;
        // Critical hits get yellow text, on top of the 1.5x scale applied just before.
        go.GetComponent<Text>().color = critical ? Color.yellow : Color.white;
        rect.anchoredPosition = startPos;
        // N0 rounds to a whole number with group separators, so 12345.6 shows as 12,346 in an
        // English culture.
        go.GetComponent<Text>().text = damage.ToString("N0");
        DamageEffectUI effect = go.GetComponent<DamageEffectUI>();
        if (!hitParticle)
        {
            effect.ParticleEffect.enabled = false;
        }
        else
        {
            effect.ParticleEffect.enabled = true;
        }

        //Behavior
        Vector2 moveEndPos = startPos + new Vector2(UnityEngine.Random.Range(-20f, 20f), 30f);
        LeanTween.move(rect, moveEndPos, 0.75f).setEase(LeanTweenType.easeOutCubic).setDestroyOnComplete(true);

    }

}
