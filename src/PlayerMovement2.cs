using UnityEngine;

/// <summary>
/// Same as Movement 1, but for Player 2
/// </summary>
public class PlayerMovement2 : MonoBehaviour
{

    #region Public Variables
    public Velocitycap vCap;
    public collisionStorage collisionS;
    public float moveSpeed; // How fast the player can move
    public float jumpForce; // The force applied when the player jumps
    public GameObject floor1;
    public GameObject floor2;
    public GameObject floor3;
    public GameObject floor4;
    #endregion

    #region Private Variables
    private Rigidbody rb; // The rigidbody of the player
    private bool collisionFloor; // Bool to track if the player is jumping
    private bool facingRight; // Bool to flip the player
    private bool onLadder; // Bool to track if the player is on a ladder
    private int delay; // Delay to stop some actions from triggering multiple times
    private Vector3 spawn;
    Animator anim;
    #endregion

    #region Instantiation
    // Use this for initialization
    void Start()
    {
        rb = GetComponent<Rigidbody>();
        // Starts grounded so the player can jump before first landing.
        collisionFloor = true;
        facingRight = false;
        onLadder = false;
        delay = 0;
        // Floor colliders are cached here because ignoreP and revertP toggle collision against
        // exactly these four.
        collisionS.floor1 = floor1.GetComponent<Collider>();
        collisionS.floor2 = floor2.GetComponent<Collider>();
        collisionS.floor3 = floor3.GetComponent<Collider>();
        collisionS.floor4 = floor4.GetComponent<Collider>();
        anim = GetComponent<Animator>();
        // Reset returns to this start position, not the scene's spawn points.
        spawn = transform.position;
    }
    #endregion

    #region FixedUpdate
    void FixedUpdate()
    {
        if (!onLadder)
        {
            Move();
        }
        else
        {
            ladderMove();
        }
        // The flip test is mirrored from player 1's, so the same axis value turns this player the
        // opposite way; flips happen only at exactly 1 or -1.
        if (facingRight && Input.GetAxis("Horizontal2") == 1)
        {
            Flip();
        }
        else if (!facingRight && Input.GetAxis("Horizontal2") == -1)
        {
            Flip();
        }
        // delay counts physics steps; a value of 10 blocks ladder grab and release for ten fixed
        // updates.
        if (delay > 0)
        {
            delay--;
        }
        // Reset also drops the player off any ladder and restores gravity and floor collision,
        // otherwise the player could stay weightless and pass through floors.
        if (Input.GetAxis("Reset2") > 0)
        {
            transform.position = spawn;
            onLadder = false;
            rb.useGravity = true;
            revertP();
        }
        anim.SetBool("IsNotJumping", collisionFloor);
        anim.SetBool("IsClimbing", onLadder);
    }
    #endregion

    #region OnCollisionEnter
    void OnCollisionEnter(Collision other)
    {
        // Landing does not count while climbing, so passing a floor on the ladder gives no jump.
        if (other.gameObject.CompareTag("Floor") && !onLadder)
        {
            collisionFloor = true;
        }
    }
    #endregion

    #region OnTriggerEnter
    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player1")
        {
            rb.velocity = -1 * rb.velocity;
        }
    }
    #endregion

    #region OnTriggerStay
    void OnTriggerStay(Collider other)
    {
        // Release is checked before grab and both set delay, so one held press cannot release and
        // re-grab in the same step.
        if (onLadder && Input.GetAxis("Grab2") > 0 && delay == 0)
        { // If the player is on the ladder and player wants to exit the ladder
            onLadder = false;
            delay = 10;
            rb.useGravity = true;
            revertP();
        }
        if (other.tag == "Ladder" && Input.GetAxis("Grab2") > 0 && !onLadder && delay == 0)
        { // If the player wants to go up/down a ladder
            onLadder = true;
            delay = 10;
            // Velocity is zeroed so a falling player stops on grabbing the ladder.
            rb.velocity = new Vector3(0, 0, 0);
            rb.useGravity = false;
            ignoreP();
        }
    }
    #endregion

    #region Move
    /// <summary>
    /// Function to move the player between platforms
    /// </summary>
    void Move()
    {
        float moveHorizontal = Input.GetAxis("Horizontal2");
        Vector3 direction = new Vector3(moveHorizontal, 0, 0);
        rb.AddForce(direction * moveSpeed);
        // This reads the "Jump2" axis, separate from player 1's "Jump".
        if (Input.GetAxis("Jump2") > 0 && collisionFloor)
        {
            collisionFloor = false;
            rb.AddForce(Vector3.up * jumpForce, ForceMode.Impulse);
        }
        // Capping after adding forces keeps speed bounded even as force builds each step.
        GetComponent<Rigidbody>().velocity = new Vector3(
            Mathf.Clamp(GetComponent<Rigidbody>().velocity.x, vCap.xMin, vCap.xMax),
            Mathf.Clamp(GetComponent<Rigidbody>().velocity.y, vCap.yMin, vCap.yMax),
            Mathf.Clamp(GetComponent<Rigidbody>().velocity.z, vCap.zMin, vCap.zMax)
        );
    }
    #endregion

    #region Flip
    /// <summary>
    /// Function to flip the player to "face" a direction
    /// </summary>
    void Flip()
    {
        facingRight = !facingRight;
        Quaternion leftDir = Quaternion.Euler(0, 0, 0);
        Quaternion rightDir = Quaternion.Euler(0, 180, 0);
        // Only exact rotations of 0 or 180 degrees are swapped; any other rotation leaves the
        // facing flag toggled with no visible turn.
        if (rb.rotation == rightDir)
        {
            rb.rotation = leftDir;
        }
        else if (rb.rotation == leftDir)
        {
            rb.rotation = rightDir;
        }
    }
    #endregion

    #region ladderMove
    /// <summary>
    /// Function to move the player up or down a ladder
    /// </summary>
    void ladderMove()
    {
        float moveVertical = Input.GetAxis("Vertical2");
        Vector3 direction = new Vector3(0, moveVertical, 0);
        rb.AddForce(direction * moveSpeed);
        GetComponent<Rigidbody>().velocity = new Vector3(
            Mathf.Clamp(GetComponent<Rigidbody>().velocity.x, vCap.xMin, vCap.xMax),
            Mathf.Clamp(GetComponent<Rigidbody>().velocity.y, vCap.yMin, vCap.yMax),
            Mathf.Clamp(GetComponent<Rigidbody>().velocity.z, vCap.zMin, vCap.zMax)
        );
    }
    #endregion

    #region ignoreP
    /// <summary>
    /// Function to ignore platform collision while on a ladder
    /// </summary>
    void ignoreP()
    {
        // Floors are ignored so the climber can pass through platforms; revertP must undo every
        // one of these.
        Physics.IgnoreCollision(collisionS.floor1, GetComponent<Collider>());
        Physics.IgnoreCollision(collisionS.floor2, GetComponent<Collider>());
        Physics.IgnoreCollision(collisionS.floor3, GetComponent<Collider>());
        Physics.IgnoreCollision(collisionS.floor4, GetComponent<Collider>());
    }
    #endregion

    #region revertP
    /// <summary>
    /// Function to pick collision back up off of a ladder
    /// </summary>
    void revertP()
    {
        Physics.IgnoreCollision(collisionS.floor1, GetComponent<Collider>(), false);
        Physics.IgnoreCollision(collisionS.floor2, GetComponent<Collider>(), false);
        Physics.IgnoreCollision(collisionS.floor3, GetComponent<Collider>(), false);
        Physics.IgnoreCollision(collisionS.floor4, GetComponent<Collider>(), false);
    }
    #endregion
}
