using UnityEngine;

// sets its ball rolling from here, afresh each time
public class CreateRollingBall : MonoBehaviour
{
	public GameObject Ball;

	public void ActivateBall()
	{
		Ball.transform.position = transform.position;
		Ball.SetActive(true);
	}
}
