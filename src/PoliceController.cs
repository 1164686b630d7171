using UnityEngine;

/// <summary>
/// Makes the police catch the player when close
/// </summary>
public class PoliceController : MonoBehaviour {
	
	private Transform tran;
	
	private float mag;
	
	private Animator animator;
	
	Vector3 gravity;
	
	// Use this for initialization
	void Start()
	{
		tran = transform;
		animator = GetComponent<Animator>();
	}
	
	void Update()
	{
		//get player
		Vector3 toPlayer = LevelManager.Instance.Player.transform.position - tran.position;
		
		//get its magnitude
		float distance = toPlayer.magnitude;

		//set catch animation to the police before catching
		if(distance <0.7f)
		{
			// Within 0.7 units the catch animation starts and the follow offsets tighten. Below
			// 0.5 following stops and the rotation is fixed.
			animator.SetBool("Catch",true);
			GetComponent<PlayerFallow>().Distance =-0.1f;
			GetComponent<PlayerFallow>().Side =-0.2f;
			if(distance<0.5f)
			{
				GetComponent<PlayerFallow>().enabled=false;
				transform.rotation=Quaternion.EulerAngles (0, 160f,0);
			}

		}
		
		mag = tran.position.magnitude;
		
	}
}
