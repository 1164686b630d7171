/*
 * Sets a Rigidbody velocity from speed times direction each physics step, moving left by default.
 */
using UnityEngine;

public class MoveScript : MonoBehaviour {
    private Vector2 movement;
    public Vector2 speed = new Vector2(10, 10);
    public Vector2 direction = new Vector2(-1, 0);
	
	// Update is called once per frame
	void Update () {
        // Multiplied per axis: speed (10,10) and direction (-1,0) give (-10,0).
        movement = new Vector2(speed.x * direction.x,speed.y * direction.y);
	}
    void FixedUpdate()
    {
        GetComponent<Rigidbody>().velocity = movement;

    }
}
