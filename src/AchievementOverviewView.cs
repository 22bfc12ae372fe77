/*
 * A MonoBehaviour whose Start and Update hooks are empty, so attaching it changes nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementOverviewView : MonoBehaviour
{
	void Start ()
    {
        
    }
	
	void Update ()
    {
		
	}
}
