/*
 * Flings a coin once when it spawns: a random push of at most LaunchForce, turned upward, plus a
 * random facing and spin, then destroys it after SecondsBeforeDestroy.
 */
using Gamelogic;
using UnityEngine;

public class CoinEffect : MonoBehaviour {

    public float LaunchForce;
    public float TorqueForce;
    public float SecondsBeforeDestroy;
    public Rigidbody2D rb;

    // Use this for initialization
    void Start() {
        Vector2 direction;
        
        direction = Random.insideUnitCircle * LaunchForce;
        transform.SetRotationZ(Random.Range(0f,359f));
        direction.y = Mathf.Abs(direction.y);

        rb.AddForce(direction);

        rb.AddTorque(Random.Range(-TorqueForce, TorqueForce));

        Destroy(gameObject, SecondsBeforeDestroy);
    }
}
