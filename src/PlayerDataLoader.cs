/*
 * MonoBehaviour whose Start and Update hooks are empty; it does nothing.
 */
using UnityEngine;

public class PlayerDataLoader : MonoBehaviour {

    void Start() {
    }

    void Update() {
    }
}
