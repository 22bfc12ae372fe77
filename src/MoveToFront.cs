/*
 * Moves its object to the last sibling position on Start, which draws it above its siblings in a
 * UI hierarchy.
 */
using UnityEngine;

public class MoveToFront : MonoBehaviour
{
    void Start()
    {
        transform.SetAsLastSibling();
    }
}
