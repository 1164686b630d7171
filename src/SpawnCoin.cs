using UnityEngine;

// puts its row of coins in place, each time its obstacle is generated
public class SpawnCoin : MonoBehaviour
{
	public GameObject CoinPrefab;
	public int NoOfCoins = 5;
	public float Gap = 0.3f;

	GameObject[] coins;

	public void CreateCoins()
	{
		if (coins == null)
		{
			coins = new GameObject[NoOfCoins];
			for (int i = 0; i < NoOfCoins; i++)
			{
				coins[i] = Instantiate(CoinPrefab);
				coins[i].transform.parent = transform;
			}
		}

		for (int i = 0; i < NoOfCoins; i++)
		{
			coins[i].transform.localPosition = new Vector3(i * Gap, 0, 0);
			coins[i].SetActive(true);
		}
	}
}
