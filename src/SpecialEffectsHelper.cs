using UnityEngine;

// shows the special effects: a spark where the player lands
public class SpecialEffectsHelper : MonoBehaviour
{
	public static SpecialEffectsHelper Instance;

	public GameObject LandSpark;

	void Awake()
	{
		Instance = this;
	}

	public void PlayerLandSpark(Vector3 pos)
	{
		LandSpark.transform.position = pos;
		LandSpark.SetActive(true);
	}
}
