/*
 * Keeps background figures moving. Start hides every digger and starts an endless coroutine. The
 * coroutine plays a randomly chosen arm animation, then waits a random delay between the min and
 * max settings before choosing again.
 */
using System.Collections;
using UnityEngine;

public class BackgroundAnimationDriver : MonoBehaviour {

    public ImageAnimator[] Diggers;
    public ImageAnimator[] Arms;

    public float MinArmWiggleDelay = 0.5f;
    public float MaxArmWiggleDelay = 8f;

    void Start() {

        ClearDiggers();

        StartCoroutine(ArmWiggleSequence());
    }

    public void AddDigger(int totalDiggers) {
        // Activates the first totalDiggers entries, capped at the array length; with 5 requested
        // and 3 diggers, all 3 show.
        for(int i = 0; i < Mathf.Min(totalDiggers, Diggers.Length); i++) {
            if(!Diggers[i].gameObject.activeSelf) {
                Diggers[i].gameObject.SetActive(true);
            }
        }
    }

    void ClearDiggers() {
        foreach(var digger in Diggers) {
            digger.gameObject.SetActive(false);
        }
    }

    IEnumerator ArmWiggleSequence() {
        for(;;) {
            var arm = Arms[Random.Range(0, Arms.Length)];
            arm.Play();
            yield return new WaitForSeconds(
                Random.Range(MinArmWiggleDelay, MaxArmWiggleDelay));
        }
    }
}
