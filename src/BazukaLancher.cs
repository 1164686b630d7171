using UnityEngine;

// fires a pooled bazooka from here, and puts it back once it has flown through the camera's view
public class BazukaLancher : MonoBehaviour
{
	GameObject bazuka;
	bool seen;

	public void ActivateBazuka()
	{
		bazuka = PooledBazuka.Instance.GetBazuka(transform);
		seen = false;
	}

	void Update()
	{
		if (bazuka == null)
		{
			return;
		}

		if (bazuka.GetComponent<Renderer>().IsVisibleFrom(Camera.main))
		{
			seen = true;
		}
		else if (seen)
		{
			bazuka.SetActive(false);
			bazuka = null;
		}
	}
}
