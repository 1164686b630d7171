/*
 * Moves this object smoothly toward a point fixed in the player's local space each frame; once the
 * player's SkaterController reports death it stops following and sets the animator's PlayerDead
 * flag.
 */
using UnityEngine;

public class PlayerFallow : MonoBehaviour
{
    private GameObject Player;
    private Animator animator;
    public float Distance =2;
    public float Height = 1;
    public float Side = 0.2f;
    public float Damper = 1;
    // Use this for initialization
    void Start()
    {
        Player = GameObject.FindGameObjectWithTag("Player");
        animator = GetComponent<Animator>();
        while (Player == null)
        {
            Player = GameObject.FindGameObjectWithTag("Player");
        }
    }
	
    // Update is called once per frame
    void Update()
    {
        if (!Player.GetComponent<SkaterController>().IsDead)
        {
            Vector3 offset = Player.transform.TransformPoint(Distance, Height, Side);

            // The Lerp fraction is deltaTime×Damper, so with Damper 1 at 60 fps it closes about
            // 1.7% of the remaining gap per frame.
            transform.position = Vector3.Lerp(transform.position, offset, Time.deltaTime * Damper);
        }
        else
        {
            animator.SetBool("PlayerDead", true);
        }
        
    }
}
