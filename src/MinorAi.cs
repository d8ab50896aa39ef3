using UnityEngine;

/// <summary>
/// Basic AI which randomly moves from side to side
/// </summary>
public class MinorAi : MonoBehaviour {

	#region Public Varables
	public int sway;
	#endregion

	#region Private Varables
	private Rigidbody rb;
	private int swayTimer;
	private GameController gameController;
	private bool caught; // Set by the first catch, so a human touched by both players counts once
	#endregion

	#region Instantiation
	// Use this for initialization
	void Start () {
		rb = GetComponent<Rigidbody>();
		swayTimer = 0;
		GameObject gc = GameObject.FindGameObjectWithTag("GameController");
		if (gc != null) {
			gameController = gc.GetComponent<GameController>();
		}
		if (gameController == null) {
			Debug.Log("Cannot find 'GameController' script");
		}
	}
	#endregion

	#region Update
	// Update is called once per frame
	void Update () {
		// The timer counts frames, not seconds, so the sway distance depends on frame rate; with
		// sway 30 it moves right for 30 frames, then left for 30, then spends one frame resetting.
		if (swayTimer < sway) {
			rb.velocity = new Vector3(2, 0, 0);
			swayTimer++;
		}
		else if (swayTimer < sway*2) {
			rb.velocity = new Vector3(-2, 0, 0);
			swayTimer++;
		}
		else if (swayTimer >= sway*2) {
			swayTimer = 0;
		}
		// Humans remove themselves once the game ends, leaving the field empty for the result.
		if (gameController.getEnd()) {
			Destroy(gameObject);
		}
	}
	#endregion

	#region On Collision
	void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Player1" && !caught)
		{
			caught = true;
			// Destroy takes effect after this frame, so the calls below still run.
			Destroy(gameObject);
			gameController.reduceHumans();
			gameController.addPlayer1();
		}
		if (other.tag == "Player2" && !caught) {
			caught = true;
			Destroy(gameObject);
			gameController.reduceHumans();
			gameController.addPlayer2();
		}
	}
	#endregion
}
