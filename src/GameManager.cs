using UnityEngine;

// holds the game settings: the powers' durations, the magnet's range and a coin's worth under coin x2
public class GameManager : MonoBehaviour
{
	public static GameManager Instance;

	public float MagnetPowerDuration = 10;
	public float CoinValueDuration = 10;
	public float MagnetRange = 1;
	public int CoinValue = 2;

	void Awake()
	{
		Instance = this;
	}

	// the one instance, made where the scene has none
	public static GameManager GetInstance()
	{
		if (Instance == null)
		{
			Instance = new GameObject("GameManager").AddComponent<GameManager>();
		}
		return Instance;
	}
}
