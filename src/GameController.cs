/*
 * Runs the match. Start launches a coroutine that spawns one human per second at one of two spawn
 * points while fewer than maxHumans are alive. Each frame, Update checks whether either score has
 * reached endScore; if so it sets end and shows the winner or a draw. The other scripts in this
 * program report catches and spike hits through the public add and reduce methods, and poll getEnd
 * to know the match is over.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Script to control the flow of the game. Spawns humans.
/// </summary>
public class GameController : MonoBehaviour {

	#region Public Variables
	public Transform spawn1;
	public Transform spawn2;
      public GameObject human;
	public int maxHumans;
	public int endScore;
	public Text Score;
	public Text Victory;
	#endregion

	#region Private Variables
	private int player1Points;
    private int player2Points;
	/// <summary>
	/// Live spawned humans, compared with maxHumans to cap spawning.
	/// </summary>
	private int humans;
	private float spawnDecider;
	private bool end;
	#endregion

	#region Instantiation
	// Use this for initialization
	void Start () {
		humans = 0;
		player1Points = 0;
		player2Points = 0;
		spawnDecider = 0;
		end = false;
		StartCoroutine("spawnHumans");
		Victory.enabled = false;
	}
	#endregion

	#region Update
	// Update is called once per frame
	void Update () {
		// Scores can fall below zero through the reduce methods.
		if (player1Points >= endScore || player2Points >= endScore) { //Test if a winning score has been reached
			end = true;
			if (player1Points > player2Points) {
				Victory.text = "Player1 Wins!";
				Victory.enabled = true;
			}
			else if (player2Points > player1Points) {
				Victory.text = "Player2 Wins!";
				Victory.enabled = true;
			}
			else if (player1Points == player2Points) {
				Victory.text = "It's a draw!";
                Victory.enabled = true;
            }
		}
		updateScore();
	}
	#endregion

	#region updateScore
	void updateScore() {
		Score.text = "Score:\nPlayer1: " + player1Points + "\nPlayer2: " + player2Points;
	}
	#endregion

	#region Spawn Humans
	IEnumerator spawnHumans() {
		do {
			if (humans < maxHumans) {
				// The integer overload returns 0 to 98, so 50 values pick spawn1 and 49 pick
				// spawn2.
				spawnDecider = Random.Range(0, 99);
				if (spawnDecider < 50) {
					Instantiate(human, spawn1);
					humans += 1;
				}
				else {
					Instantiate(human, spawn2);
					humans += 1;
				}
			}
			// The end flag is checked only after this wait.
			yield return new WaitForSeconds(1);
		} while (!end);
		StopCoroutine("spawnHumans");
	}
	#endregion

	#region Public methods
	public void reduceHumans() {
		// Frees a slot so the coroutine can spawn again.
		humans--;
	}

    public void addPlayer1() {
        player1Points++;
    }

    public void addPlayer2() {
        player2Points++;
    }

    public void reducePlayer1() {
        player1Points--;
    }

    public void reducePlayer2() {
        player2Points--;
    }

    public bool getEnd() {
        return end;
    }
    #endregion
}
