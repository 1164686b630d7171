using UnityEngine;

/// <summary>
/// Motivator.
/// Each time the score reaches a new multiple of 20, show that score on screen
/// </summary>
public class Motivator : MonoBehaviour {

	public Vector3 start;
	public Vector3 end;

	Vector3 target;

	int showscore;
	int _timer=100;

	// Use this for initialization
	void Start () {
	
		target =start;
	}
	
	// Update is called once per frame
	void Update () {


		int score=LevelManager.Instance.Score;

		//if score reached a new multiple of 20 show it on screen
		if(score%20==0 && score >=20 && showscore!=score)
		{
			target = end;
			// Storing the shown score stops a score that stays on the same multiple of 20 from
			// restarting the display.
			showscore =score;
		}


		if(target ==end)
		{
			// Counts frames, not seconds. The text stays up for 100 Update calls before moving
			// back to start.
			_timer -=1;
			if(_timer==0)
			{
				target=start;
				_timer=100;
			}
		}


		//Move the text to up or bottom
		transform.localPosition = Vector3.Lerp(transform.localPosition,target,0.1f);

		gameObject.GetComponentInChildren<TextMesh>().text=""+showscore;



	}
}
