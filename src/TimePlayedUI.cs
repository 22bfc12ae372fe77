using UnityEngine;
using UnityEngine.UI;

public class TimePlayedUI : MonoBehaviour {
    public Text Txt_TimePlayed;

	// Update is called once per frame
	void Update () {
        // Shows hours since the scene loaded; 5400 s displays as 1.50h.
        Txt_TimePlayed.text = "T: "+(Time.timeSinceLevelLoad /3600f).ToString("N2")+"h";
	}
}
