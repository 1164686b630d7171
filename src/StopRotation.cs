using UnityEngine;

public class StopRotation : MonoBehaviour
{
    Vector3 rot;
    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Sets the world rotation every frame, so the object stays upright whatever its parent
        // does.
        transform.rotation = Quaternion.identity;

    }
}
