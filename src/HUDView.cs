/*
 * Holds references to two HUD text labels, one legacy UI Text and one TextMeshPro, with no
 * behavior of its own.
 */
using System.Runtime.CompilerServices;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HUDView : MonoBehaviour
{
	public Text Txt_MonstersDestroyed;

	public TextMeshProUGUI Txt_Depth;
}
