/*
 * Runs the dungeon's elevator ride, one-off effects and coin bursts. LowerElevator stores a
 * callback and closes the doors. When the left door finishes, ElevatorDown slides the camera down,
 * jumps it back up and slides it down again, reporting progress as it goes. OpenElevatorDoor then
 * opens the doors and, when the left door finishes, restores mixer levels and calls the stored
 * callback. During the ride the mixer's CombatVolume and ElevatorVolume parameters trade places.
 */
using System;
using System.Collections.Generic;
using Gamelogic;
using UniRx;
using UnityEngine;
using UnityEngine.Audio;

public class Dungeon : MonoBehaviour {

    public List<SpriteRenderer> Monsters;
    public float ElevatorMoveTime = 14f;
    public Transform EffectOrigin;

    public GameObject DungeonCam;


    public LeanTweenType ElevatorTweenTypeIn;
    public LeanTweenType ElevatorTweenTypeOut;

    public AudioSource SoundEffectsSource;

    public AudioClip DoorOpenEffect;
    public AudioClip DoorCloseEffect;
    public AudioClip DingEffect;

    public GameObject LeftDoor;
    public GameObject RightDoor;

    public AudioMixer Mixer;

    public GameObject CopperPrefab;
    public GameObject SilverPrefab;
    public GameObject GoldPrefab;
    public GameObject PlatinumPrefab;

    public List<GameObject> EffectPrefabs;

    /// <summary>
    /// Ride progress from 0 to 1 across both camera legs; Start replaces this instance, so
    /// subscriptions made before Start miss the updates.
    /// </summary>
    public FloatReactiveProperty ElevatorProgress;

    /// <summary>
    /// Set by LowerElevator and invoked by OpenElevatorDoor, so it must be assigned before the
    /// doors open.
    /// </summary>
    Action onComplete;

    // Use this for initialization
    void Start() {
        ElevatorProgress = new FloatReactiveProperty();

        // -80 dB silences the elevator channel until a ride begins.
        Mixer.SetFloat("ElevatorVolume", -80f);
    }

    public void PlayEffect(string effectName) {
        
        // Matches prefab names by exact equality; several prefabs sharing a name give random
        // variation.
        var prefabs = EffectPrefabs.FindAll(e => e.name == effectName);
        if(prefabs.Count > 0) {
            var prefab = prefabs[UnityEngine.Random.Range(0, prefabs.Count)];
            var effect = Instantiate(prefab);
            effect.transform.position = EffectOrigin.position;
            effect.transform.SetParent(EffectOrigin);
            Destroy(effect, 5f);
        } else {
            Debug.LogWarning("We couldn't find an effect that contains: " + effectName);
        }
    }

    public void PlayCoinExplosion(long copper) {
        // Splits the total into base-100 digits: 1234567 gives 67 copper, 45 silver, 23 gold and 1
        // platinum.
        var cop = (int)Math.Floor(copper % 100d);
        var sil = (int)Math.Floor(copper / 100d % 100d);
        var gol = (int)Math.Floor(copper / 10000d % 100d);
        var pla = (int)Math.Floor(copper / 1000000d % 100d);

        // Each coin type spawns at most 15 objects.
        for (int i = 0; i < Mathf.Min(cop, 15); i++) {
            Instantiate(CopperPrefab, EffectOrigin.position, Quaternion.identity);
        }

        for (int i = 0; i < Mathf.Min(sil, 15); i++) {
            Instantiate(SilverPrefab, EffectOrigin.position, Quaternion.identity);
        }

        for (int i = 0; i < Mathf.Min(gol, 15); i++) {
            Instantiate(GoldPrefab, EffectOrigin.position, Quaternion.identity);
        }

        for (int i = 0; i < Mathf.Min(pla, 15); i++) {
            Instantiate(PlatinumPrefab, EffectOrigin.position, Quaternion.identity);
        }
    }

    public void CloseElevatorDoor() {
        SoundEffectsSource.PlayOneShot(DoorCloseEffect);

        Mixer.SetFloat("CombatVolume", -10f);

        // Only the left door's tween calls ElevatorDown, so the ride starts when the doors meet
        // after 2 seconds.
        LeanTween.moveLocalX(LeftDoor, 0, 2f).setEase(LeanTweenType.easeOutQuad).setOnComplete((_) => {
            ElevatorDown();
        });
        LeanTween.moveLocalX(RightDoor, 0, 2f).setEase(LeanTweenType.easeOutQuad);
    }

    public void OpenElevatorDoor() {
        SoundEffectsSource.PlayOneShot(DoorOpenEffect);
        SoundEffectsSource.PlayOneShot(DingEffect);

        Mixer.SetFloat("ElevatorVolume", -10f);

        LeanTween.moveLocalX(LeftDoor, 10f, 2f).setEase(LeanTweenType.easeInQuad).setOnComplete((_) => {

            // Brings combat back to 0 dB and mutes the elevator before handing control back.
            Mixer.SetFloat("CombatVolume", 0f);
            Mixer.SetFloat("ElevatorVolume", -80f);

            onComplete();
        });

        LeanTween.moveLocalX(RightDoor, -10f, 2f).setEase(LeanTweenType.easeInQuad);
    }

    public void LowerElevator(Action onComplete) {
        this.onComplete = onComplete;
        CloseElevatorDoor();
    }

    void ElevatorDown() {

        Mixer.SetFloat("CombatVolume", -80f);
        Mixer.SetFloat("ElevatorVolume", 0f);

        // Progress maps y over 2 to -22, then 28 to 2. Starting from y 2, reaching -10 gives 0.5;
        // after the jump to 15, the second leg also starts at 0.5 and ends at 1 on y 2.
        LeanTween.moveLocalY(DungeonCam, -10f, ElevatorMoveTime / 2).setEase(ElevatorTweenTypeIn).setOnUpdate((y) => {
            ElevatorProgress.Value = Mathf.InverseLerp(2f, -22f, y);
        }).setOnComplete((_) => {

            // Moves the camera back above so the second leg again travels downward, to 2.
            DungeonCam.transform.SetLocalY(15f);

            LeanTween.moveLocalY(DungeonCam, 2f, ElevatorMoveTime / 2).setEase(ElevatorTweenTypeOut).setOnUpdate((y) => {
                ElevatorProgress.Value = Mathf.InverseLerp(28f, 2f, y);
            }).setOnComplete((obj) => {
                OpenElevatorDoor();
            });
        });
    }
}
