/*
 * Adds nothing to ViewBase; the side menu dialogs are shown and hidden through it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ModalView : ViewBase
{

}
