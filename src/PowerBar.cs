using UnityEngine;

// progress bar of a power: shows its icon and the share of time left,
// and ends the power when the time runs out
public class PowerBar : MonoBehaviour
{
	public enum Power { Magnet, CoinValue }

	public Texture Icon;
	public Transform Bar;

	Power power;
	float duration;
	float timeLeft;

	public void Reset(Power p, float d, Texture icon)
	{
		power = p;
		duration = d;
		timeLeft = d;
		Icon = icon;
	}

	void Update()
	{
		timeLeft -= Time.deltaTime;
		Bar.localScale = new Vector3(timeLeft / duration, 1, 1);

		if (timeLeft <= 0)
		{
			if (power == Power.Magnet)
			{
				LevelManager.Instance.MagnetPowerDeactivated();
			}
			else
			{
				LevelManager.Instance.CoinValuePowerDeactivated();
			}
			gameObject.SetActive(false);
		}
	}
}
