/*
 * Keeps a single pool of PooledBazukaSize prefab copies, created inactive as children of this
 * object in Awake. GetBazuka hands out the first inactive copy, activates it and places it at the
 * given transform's position, or returns null when every copy is active; a copy becomes available
 * again once it is deactivated.
 */
using UnityEngine;

public class PooledBazuka : MonoBehaviour
{
    public static PooledBazuka Instance;
    public GameObject BazukaPrefab;
    GameObject[] Bazuka;

    public int PooledBazukaSize = 5;

    void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
            Debug.LogError("Multiple instances of PooledBazuka!");
        }
        else
        {
            Instance = this;
        }

        Bazuka = new GameObject[PooledBazukaSize];
        for (int i = 0; i < PooledBazukaSize; i++)
        {
            Bazuka[i] = Instantiate(BazukaPrefab);
            Bazuka[i].transform.parent = gameObject.transform;
            Bazuka[i].SetActive(false);
        }

    }

    void OnValidate()
    {
        // Editor-side clamp keeps the pool size between 3 and 8.
        PooledBazukaSize = Mathf.Clamp(PooledBazukaSize, 3, 8);
    }

    public GameObject GetBazuka(Transform tr)
    {
        for (int i = 0; i < PooledBazukaSize; i++)
        {
            if (!Bazuka[i].activeInHierarchy)
            {
                Bazuka[i].SetActive(true);
                Bazuka[i].transform.localPosition = tr.position;
                return Bazuka[i];
            }
        }
        return null;
    }
}
