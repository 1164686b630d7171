/*
 * Drives the player on a CharacterController: each frame it moves forward at a score-dependent
 * speed, adds a hand-built vertical velocity, and picks run animations from the tag of the surface
 * below. Screen taps that hit a TouchBox collider start a jump from the ground or one extra jump
 * in the air. Short sideways rays detect obstacles, and a contact lasting over 0.03 seconds, or
 * touching a Car trigger, calls PlayerDead, which plays sounds and hands over to the game-over UI
 * two seconds later. Triggers also activate power-ups through LevelManager, collect coins and swap
 * the Skate and Bike models.
 */
using UnityEngine;

public class SkaterController : MonoBehaviour
{
    public GameObject Skate;
    public GameObject Bike;

    private CharacterController character;
    private Transform tran;
    public float Speed = 10f;
    /// <summary>
    /// Vertical velocity in units per second; it gains -PhyGravity per airborne second, is reset by
    /// jumps and is added to the forward movement every frame.
    /// </summary>
    private Vector3 gravity;
    public float JumpForce = 3f;
    public float JumpHeight = 1f;
    public float PhyGravity = 10f;
    /// <summary>
    /// Set by every jump and cleared only when the air jump is used; while true and airborne, a tap
    /// gives a second jump.
    /// </summary>
    private bool Jump;
    
    private Vector3 PreFramePos;
    private Vector3 targetJumpPos;
    
    private Animator animator;
    /// <summary>
    /// True while airborne; the first grounded frame after it spawns the landing spark, fires the
    /// Falling trigger and clears it.
    /// </summary>
    private bool falling;


    //============Dead Ray ===========
    private Vector3 lastPos;
    private float JumpTimer;

    /// <summary>
    /// Shared by IsHit, IsGrounded and PlayerPlatform; each raycast overwrites it.
    /// </summary>
    private RaycastHit hit;
    private string ColliderTag;

    private int NoOfRay = 5;

    /// <summary>
    /// Seconds of continuous obstacle contact; CheckDeath zeroes it on any frame without a hit.
    /// </summary>
    private float DeadTimer;
    [HideInInspector]
    public bool IsRunning;
    [HideInInspector]
    public bool IsJump;
    [HideInInspector]
    public bool IsDoubleJump;
    [HideInInspector]
    public bool IsLanding;
    [HideInInspector]
    public bool IsDead;

    private Bounds bound;
    private Collider char_collider;

    public GameObject death;
    /// <summary>
    /// Seconds left of the current speed boost: the first boost runs 5 s, and each expiry refills
    /// it to 3 s.
    /// </summary>
    private float speedboostDuration = 5;
    /// <summary>
    /// Latch so one ChangeV trigger swaps the vehicle only once; OnTriggerExit clears it.
    /// </summary>
    private bool PlayerChange;
    // Use this for initialization
    void Start()
    {
        character = GetComponent<CharacterController>();
        tran = transform;
        animator = GetComponent<Animator>();
        lastPos = tran.position;
        DeadTimer = 0;
        Bike.SetActive(false);
    }
	
    // Update is called once per frame
    void Update()
    {
        IsGrounded();
        
        if (!IsDead)
        {
            Vector3 moveVector = tran.forward * Speed;
            if (!IsGrounded())
            {
                // On a frame where Jump is set and the button is pressed, gravity is skipped even
                // if the tap misses the TouchBox.
                if(Jump && Input.GetMouseButtonDown(0))
                {
                    Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                    RaycastHit hitScreen;
                    if (Physics.Raycast(ray, out hitScreen))
                    {
                        if(hitScreen.collider.gameObject.tag == "TouchBox")
                        {
                            Debug.Log(hitScreen.collider.gameObject.name);
                            JumpUp(2);
                            Jump = false;
                        }
                    }
                }
                else
                {
                    gravity += new Vector3(0, -PhyGravity, 0) * Time.deltaTime;
                }
                if (!falling)
                {
                    falling = true;
                    IsLanding = false;
                }
            }
            else
            {
                // PlayerPlatform casts its own downward ray, so a Jump pad can relaunch the player
                // this frame before input is read.
                PlayerPlatform();
                
                
                
                if (Input.GetMouseButtonDown(0))
                {
                    Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                    RaycastHit hitScreen;
                    if (Physics.Raycast(ray, out hitScreen))
                    {
                        if (hitScreen.collider.gameObject.tag == "TouchBox")
                        {
                            Debug.Log(hitScreen.collider.gameObject.name);
                            JumpUp(1);
                        }
                    }
                }
                else
                {
                    animator.SetInteger("Jump", 0);
                }
                

                if (falling)
                {
                    SpecialEffectsHelper.Instance.PlayerLandSpark(tran.position);
                   animator.SetTrigger("Falling");
                    falling = false;
                    JumpTimer = 0;
                  
                }
               
            }
           
            // gravity is not cleared on landing, so the last fall velocity keeps pressing the
            // controller down until the next jump resets it.
            moveVector += gravity;
            
            character.Move(moveVector * Time.deltaTime);

            // Uses the controller's own collision flag from this Move, not the raycast used above.
            animator.SetBool("IsGrounded", character.isGrounded);

            if (LevelManager.Instance.IsMagnetPower)
            {
                CollectCoins();
            }
            else if(LevelManager.Instance.IsCoin2xPower)
            {
                
            }
                
            // The obstacle test runs after Move, so it sees this frame's position.
            CheckDeath();

            if (Jump)
            {
                JumpTimer += Time.deltaTime;
            }

            int Score = LevelManager.Instance.SetScore();

            // Later checks overwrite earlier ones, so the highest threshold passed wins: score 120
            // gives 2.2, 200 gives 2.5, 350 gives 2.8, and a speed boost overrides all with 3.2. A
            // score of exactly 100 matches no check and keeps the previous Speed.
            if (Score < 100)
            {
                Speed = 2;
            }
            if (Score > 100 )
            {
                Speed = 2.2f;
            }
            if (Score > 150 )
            {
                Speed = 2.5f;
            }
            if (Score > 300 )
            {
                Speed = 2.8f;
            }
            if (LevelManager.Instance.SpeedBoostPower)
            {
                Speed = 3.2f;
            }

            
            
            
            

            if (LevelManager.Instance.SpeedBoostPower)
            {
                // Counts down only while alive and boosted; on expiry LevelManager turns the boost
                // off.
                speedboostDuration -= Time.deltaTime;
                if (speedboostDuration<0)
                {
                    LevelManager.Instance.SpeedBoostPowerDeactivated();
                    speedboostDuration = 3;
                }
                    
            }

            LevelManager.Instance.SetCoin(0);
        }
        else
        {
            // Runs every frame after death, so all power-ups stay off.
            LevelManager.Instance.MagnetPowerDeactivated();
            LevelManager.Instance.SpeedBoostPowerDeactivated();
            LevelManager.Instance.CoinValuePowerDeactivated();

            Vector3 moveVector = tran.forward * 0f;
            // After death the body only sinks, at a fixed 2 units per second with no forward
            // motion.
            moveVector += new Vector3(0, -2, 0);
            
            character.Move(moveVector * Time.deltaTime);
            animator.SetInteger("Run", 0);
        }
        PreFramePos = tran.position;
    }

    private void JumpUp(int j)
    {
        // Zeroing first makes every jump, including the air jump, start with the same upward speed
        // whatever the current fall speed.
        gravity = Vector3.zero;
        gravity.y += JumpForce;
        animator.SetInteger("Jump", j);
        Jump = true;
        GameObject jumpSound = GameObject.FindGameObjectWithTag("JumpAudio");
        jumpSound.GetComponent<AudioSource>().Play();
    }

    private bool IsHit()
    {
        bound = character.bounds;
        // Example: a 0.48-high controller gives size.y 0.096, so rays start 0, 0.096, 0.192, 0.288
        // and 0.384 above the bottom; the top edge itself is never tested.
        Vector3 size = bound.size / NoOfRay;
        Vector3 pos = new Vector3(bound.max.x, bound.min.y, bound.center.z);

        for (int i = 0; i < NoOfRay; i++)
        {
            // Rays start on the controller's right face (max x) at world z 0 and reach only 0.01
            // units to the right.
            Vector3 rayStart = new Vector3(pos.x, pos.y + (size.y * i), 0);
            Debug.DrawRay(rayStart, Vector3.right * 0.03f, Color.green);
            if (Physics.Raycast(rayStart, Vector3.right, out hit, 0.01f))
            {
                // Coins, up-ramps, power-ups and Iwall colliders are passed through; any other tag
                // counts as an obstacle.
                if (hit.collider != null && hit.collider.tag != "Coin" && hit.collider.tag != "CurveUp" && hit.collider.tag != "SlideUp" 
                    && hit.collider.tag != "MagnetPower" && hit.collider.tag != "CoinPower" && hit.collider.tag != "Iwall")
                {
                    return true;
                }
            }
        }

        return false;
    }

    private void CheckDeath()
    {

        if (IsHit())
        {
            DeadTimer += Time.deltaTime;
            // At 60 fps each frame adds about 0.0167 s, so contact on two consecutive frames
            // (0.033 s) is needed before death.
            if (DeadTimer > 0.03f)
            {
                PlayerDead();
            }

        }
        else
        {
            DeadTimer = 0;
        }
    }


    public void PlayerDead()
    {
        GameObject loopSound = GameObject.FindGameObjectWithTag("LoopSound");
        loopSound.GetComponent<AudioSource>().Stop();
        GameObject policeSound = GameObject.FindGameObjectWithTag("PoliceSound");
        policeSound.GetComponent<AudioSource>().Play();
        // Invoke by method name: the dead sound plays 1 s after the police sound, and GameOver
        // runs 2 s after death.
        Invoke("PlayDeadSound", 1);
        IsDead = true;
        Debug.Log("/////////////////    Player Dead ///////////////////");
        animator.SetInteger("Dead", 1);
        animator.SetInteger("Run", 0);
        Invoke("GameOver", 2);
        LevelManager.Instance.IsPlayerDead = true;
        // Spawns the death prefab at the player's position with the prefab's own rotation.
        Instantiate(death, transform.position, death.transform.rotation);
    }

    void PlayDeadSound()
    {
        GameObject deadSound = GameObject.FindGameObjectWithTag("DeadSound");
        deadSound.GetComponent<AudioSource>().Play();
    }
    private bool IsGrounded()
    {
        bound = character.bounds;
        Vector3 pos = new Vector3(bound.center.x, bound.min.y, bound.center.z);
        Debug.DrawRay(pos, -Vector3.up * 0.03f, Color.blue);
        // Any collider within 0.03 units below the bottom centre counts as ground, whatever its
        // tag.
        if (Physics.Raycast(pos, -Vector3.up, out hit, 0.03f))
        {
            return true;
        }

        return false;
    }

    

    private void PlayerPlatform()
    {

        bound = character.bounds;
        Vector3 pos = new Vector3(bound.center.x, bound.min.y, bound.center.z);
        Debug.DrawRay(pos, -Vector3.up * 0.03f, Color.red);
        if (Physics.Raycast(pos, -Vector3.up, out hit, 0.03f))
        {
            // Run values chosen: 11 for buildings, 13 for up-ramps, 12 for down-ramps, 21 for road
            // or car.
            ColliderTag = hit.collider.tag;
            if (ColliderTag == "Building")
            {
                animator.SetInteger("Run", 11);
            }
            else if(ColliderTag == "CurveUp" || ColliderTag == "SlideUp")
            {
                animator.SetInteger("Run", 13);
            }
            else if (ColliderTag == "CurveDown" || ColliderTag == "SlideDown")
            {
                animator.SetInteger("Run", 12);
            }

            if(ColliderTag == "Jump")
            {
                // A Jump-tagged surface launches at 1.2 times JumpForce without the jump sound,
                // and sets Jump so an air jump is still available.
                gravity = Vector3.zero;
                gravity.y += JumpForce * 1.2f;
                animator.SetInteger("Jump", 1);
                Jump = true;
            }

            if (ColliderTag == "Road" || ColliderTag == "Car")
            {
                animator.SetInteger("Run", 21);
            }

            if(ColliderTag == "ChangeV")
            {
            }

        }
    }

    private void CollectCoins()
    {
        int coinMask = LayerMask.NameToLayer("Coin");

        Vector3 point = transform.position;
        // Range is forced to 1 on each call, so the overlap sphere and the distance check both use
        // radius 1.
        GameManager.GetInstance().MagnetRange = 1;
        // 1 << coinMask turns the layer index into a layer mask for the overlap query.
        Collider[] coinInRange = Physics.OverlapSphere(point, GameManager.Instance.MagnetRange, 1 << coinMask);

        Debug.Log("COINS " + coinMask + " >>>>>>>>>>" + coinInRange.Length);

        foreach (Collider lootItem in coinInRange)
        {
            if (lootItem.tag == "Coin")
            {
                Vector3 lootItemPosition = lootItem.transform.position;
                float distance = Vector3.Distance(point, lootItemPosition);
                if (distance < GameManager.Instance.MagnetRange)
                {
                    // The step grows as the coin gets closer: at distance 0.5 it moves
                    // 2×deltaTime, at 0.25 it moves 4×deltaTime, never past the player.
                    lootItem.transform.position = Vector3.MoveTowards(lootItemPosition, point, Time.deltaTime * 1 * (GameManager.Instance.MagnetRange / distance));
                }
            }
        }

    }

    private void CoinValue()
    {
        // Copies the GameManager coin value into the level's per-coin value that coin pickups add.
        LevelManager.Instance.CurrentCoinValue = GameManager.Instance.CoinValue;
    }

    void OnTriggerEnter(Collider collision)
    {
        if (collision.tag == "MagnetPower")
        {
            LevelManager.Instance.MagnetPowerActivated();
        }
        else if (collision.tag == "CoinPower")
        {
            LevelManager.Instance.CoinValuePowerActivated();
            CoinValue();
        }
        else if (collision.tag == "Coin")
        {
            // Each coin adds the current per-coin value, so a coin power raises later pickups; the
            // coin is deactivated, not destroyed.
            LevelManager.Instance.CoinCollectedInLevel += LevelManager.Instance.CurrentCoinValue;
            collision.gameObject.SetActive(false);
        }

        // A Car trigger kills at once, unlike the timed ray check.
        if (collision.tag == "Car")
        {
            PlayerDead();
        }

        if(collision.tag == "ChangeV" && PlayerChange == false){

            if (Skate.activeInHierarchy)
            {
                animator.SetTrigger("ChangeToBike");
                Skate.SetActive(false);
                Bike.SetActive(true);
                // Bike capsule: center y 0.21 with height 0.42 puts its bottom at local y 0; the
                // skate capsule below is taller with a lower center.
                character.center = new Vector3(0, 0.21f, 0);
                character.radius = 0.15f;
                character.height = 0.42f;
            }
            else if(Bike.activeInHierarchy)
            {
                animator.SetTrigger("ChangeToSkate");
                Skate.SetActive(true);
                Bike.SetActive(false);
                character.center = new Vector3(0, 0.18f, 0);
                character.radius = 0.15f;
                character.height = 0.48f;
            }
            PlayerChange = true;
        }
    }

    void OnTriggerExit(Collider other)
    {
        // Leaving any trigger clears the latch, not only a ChangeV one.
        PlayerChange = false;
    }
    void GameOver()
    {
        // Reached through Invoke from PlayerDead, two seconds after death.
        LevelManager.Instance.HandleUI.GetComponent<HandleUI>().GameOver();
    }



}
