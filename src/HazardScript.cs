using UnityEngine;

/// <summary>
/// Script for spike decoration, ignores all collisions, and punishes the player for hitting the spike
/// </summary>
public class HazardScript : MonoBehaviour {

	#region Private Varables
	private GameController gameController;
	#endregion

	#region Instantiation
	// Use this for initialization
	void Start () {
		GameObject gc = GameObject.FindGameObjectWithTag("GameController");
		if (gc != null) {
			gameController = gc.GetComponent<GameController>();
		}
		if (gameController == null) {
			Debug.Log("Cannot find 'GameController' script");
		}

		// Only a non-trigger player collider is set to pass through the spike; the spike's own
		// trigger still reports the contact.
		Collider col1 = GameObject.FindGameObjectWithTag("Player1").GetComponent<Collider>();
		if (!col1.isTrigger) {
			Physics.IgnoreCollision(col1, GetComponent<Collider>());
		}
		Collider col2 = GameObject.FindGameObjectWithTag("Player2").GetComponent<Collider>();
		if (!col2.isTrigger) {
			Physics.IgnoreCollision(col2, GetComponent<Collider>());
		}
	}
	#endregion

	#region Update
	// Update is called once per frame
	void Update () {
		
	}
	#endregion

	#region On collision
	/// <summary>
	/// Each entry costs one point, so standing in the spike costs nothing more until the player
	/// leaves and re-enters.
	/// </summary>
	void OnTriggerEnter(Collider other)
	{
		if(other.tag == "Player1")
		{
			gameController.reducePlayer1();
		}
		if (other.tag == "Player2") {
            gameController.reducePlayer2();
		}
	}
	#endregion
}
