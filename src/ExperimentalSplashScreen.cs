/*
 * Shows a splash canvas and can fade it in, while the next scene loads additively in the
 * background with activation held back. After a minimum delay, and once loading reaches 90%, it
 * destroys the root objects collected in Awake, activates the new scene and plays the chosen
 * transition. At the end the splash destroys itself. Awake runs before the load starts, so the
 * next scene's objects are never in the destroy list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ExperimentalSplashScreen : MonoBehaviour {
	public enum FancyWipeDirection {Up, Down, Left, Right, Random}
  public enum TransitionType {Instant, FadeOut, FancyFade, FancyWipe, FancyFadeAndWipe}
	public RectTransform canvas = null;
	public AudioSource audioSource = null;
	[Tooltip("Name of the scene to transition to")]
  public string nextScene = null;
	[Tooltip("Should the splash screen fade in at the start of the scene?")]
  public bool fadeIn = true;
  public TransitionType transitionType = TransitionType.Instant;
	[Tooltip("Direction the fancy wipe will go in. If random, will default to one of the 4")]
  public FancyWipeDirection fancyWipeDirection = FancyWipeDirection.Up;
	[Tooltip("Fade in duration in seconds")]
	public float fancyTransitionDuration = 0.5f;

  private CanvasGroup canvasGroup;
  private float fadeInDuration = 1f;
  private float minimumTransitionDelay = 4.1f; //minimum amount of time before this splash screen begins its transition
	private List<GameObject> objectsToDestroy = new List<GameObject>();

  public void Awake() {
    canvasGroup = GetComponent<CanvasGroup>();

		//put all objects in the root into a list to be destroyed when splash screen is gone
		Transform[] rootObjects = FindObjectsOfType<Transform>();
		foreach(Transform root in rootObjects) {
			// Roots sharing this object's name are skipped, so PreCleanup does not destroy the
			// splash screen itself.
			if(root.parent == null && root.name != name) { //is root and doesn't have the same name
				objectsToDestroy.Add(root.gameObject);
			}
		}


  }

  IEnumerator Start() {
    if(fadeIn) {
      StartCoroutine(FadeIn());
      yield return new WaitForSeconds(fadeInDuration);
    }

    //begin loading next scene
    AsyncOperation nextSceneLoad = Application.LoadLevelAdditiveAsync(nextScene);
    // While activation is held, progress stops at 0.9, which is why the loop below waits for 0.9
    // rather than 1.
    nextSceneLoad.allowSceneActivation = false;

    // With fadeIn on, the transition starts no earlier than fadeInDuration plus this delay, e.g. 1
    // + 4.1 = 5.1 seconds.
    yield return new WaitForSeconds(minimumTransitionDelay);

    //wait until scene is at least 90% loaded
    while (nextSceneLoad.progress < 0.9f) { yield return null; }

    // Every type except FadeOut activates the scene before its effect, so the new scene is visible
    // behind the splash as it fades or wipes. FadeOut instead fades to nothing first and activates
    // afterwards.
    if(transitionType != TransitionType.FadeOut) {
      PreCleanup();
      nextSceneLoad.allowSceneActivation = true;
      yield return null;
    }

    //doing the actual transition
    switch(transitionType) {
      case TransitionType.Instant:
        break;
      case TransitionType.FadeOut:
        yield return StartCoroutine(FadeOut());

        PreCleanup();
        nextSceneLoad.allowSceneActivation = true;
        break;
      case TransitionType.FancyFade:
        yield return StartCoroutine(FancyFade());
        break;
      case TransitionType.FancyWipe:
        yield return StartCoroutine(FancyWipe());
        break;
      case TransitionType.FancyFadeAndWipe:
         // With a duration of 0.5, the wipe runs from 0 to 0.5 s and the fade overlaps it from
         // 0.25 to 0.75 s.
         StartCoroutine(FancyWipe()); //don't block
        yield return new WaitForSeconds(fancyTransitionDuration / 2);
        yield return StartCoroutine(FancyFade());
        break;
      default:
        break;
    }

    Finally();
  }

	void PreCleanup() {
		// Audio stops before the old objects are destroyed and the new scene activates.
		audioSource.enabled = false;
		//destructively clean up created objects
		for(int i = objectsToDestroy.Count - 1; i >= 0; i--) {
			Destroy(objectsToDestroy[i]);
		}
	}

  IEnumerator FadeIn() {
    canvasGroup.alpha = 0f;
    float counter = 0f;

    while(counter < fadeInDuration) {
      counter += Time.deltaTime;
      // Mathf.Min keeps the last frame's overshoot in range, e.g. a counter of 1.02 gives alpha 1.
      canvasGroup.alpha = Mathf.Min(1f, counter / fadeInDuration);
      yield return null;
    }
  }

  IEnumerator FadeOut() {
    float counter = 0f;

    while(counter < fadeInDuration) {
      counter += Time.deltaTime;
      // The fade-out reuses fadeInDuration, so it lasts as long as the fade-in.
      canvasGroup.alpha = Mathf.Min(1f, 1f - (counter / fadeInDuration));
      yield return null;
    }
  }

  IEnumerator FancyFade() {
    float currentDuration = 0f;

    while(currentDuration < fancyTransitionDuration) {
      currentDuration += Time.deltaTime;
      canvasGroup.alpha = 1f - (currentDuration / fancyTransitionDuration);

      yield return null;
    }

		Finally();
  }

  IEnumerator FancyWipe() {
    /*
       This effectively works by resizing this canvas.
    */
    Vector2 size = GetComponent<RectTransform>().sizeDelta;

    if(fancyWipeDirection == FancyWipeDirection.Random) {
			// Random.Range with int arguments excludes the maximum, so only Up, Down, Left or
			// Right is chosen. The result is stored, so later wipes reuse it.
			fancyWipeDirection = (FancyWipeDirection)Random.Range(0,4);
		}

    float offsetModifierX = 0, offsetModifierY = 0;
    if(fancyWipeDirection == FancyWipeDirection.Down || fancyWipeDirection == FancyWipeDirection.Up) {
      offsetModifierY = fancyWipeDirection == FancyWipeDirection.Up ? 1 : -1;
    } else {
      offsetModifierX = fancyWipeDirection == FancyWipeDirection.Right ? 1 : -1;
    }
    // For a size of (800, 600) wiping Up, the destination is (0, 600), a shift of one full height.
    Vector2 destination = new Vector2(size.x * offsetModifierX, size.y * offsetModifierY);

    float currentDuration = 0f;
    while(currentDuration < fancyTransitionDuration) {
      currentDuration += Time.deltaTime;
      float percentage = currentDuration / fancyTransitionDuration;
      // Equal offsetMin and offsetMax move the canvas rect without changing its size. Slerp clamps
      // percentage at 1.
      canvas.offsetMin = Vector3.Slerp(Vector2.zero, destination, percentage);
      canvas.offsetMax = canvas.offsetMin;
      yield return null;
    }
  }

  void Finally() {
    // Destroying the GameObject also stops this component's coroutines.
    Destroy(gameObject);
  }
}
