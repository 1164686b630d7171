/*
 * Makes this platform's PlatformManager deactivate the platform when the player's collider enters
 * this trigger.
 */
using UnityEngine;

public class PlatformExit : MonoBehaviour {


	PlatformManager Pm;
	// Use this for initialization
	void Start () {
		Pm =transform.parent.GetComponent<PlatformManager>();
	}

	void OnTriggerEnter(Collider other)
	{
		
		if(other.tag == "Player")
		{
			
			Pm.PlayerExit();
		}
		
	}
}
