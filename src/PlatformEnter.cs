using UnityEngine;

public class PlatformEnter : MonoBehaviour {

	PlatformManager PM;
	// Use this for initialization
	void Start () {
	
		// The PlatformManager must be on the direct parent, so this trigger has to be a direct
		// child of the platform.
		PM =transform.parent.GetComponent<PlatformManager>();
	}


	void OnTriggerEnter(Collider other)
	{
		//if player enter then spawn new platform on platform exit position
		if(other.tag == "Player")
		{
			PM.PlayerEntered();
		}
		
	}

}
