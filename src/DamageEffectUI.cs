/*
 * Exposes the Image used for a damage particle effect so other code can reach it.
 */
using UnityEngine;
using UnityEngine.UI;

public class DamageEffectUI : MonoBehaviour
{
    public Image ParticleEffect;
}
