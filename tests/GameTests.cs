/*
 * Plays the example scene through the stub engine frame by frame and checks spawning, scoring,
 * victory, human sway and both players' movement. The constructor rebuilds the scene, so each test
 * starts at frame 0 with fresh objects, and then finds the players and the GameController by tag.
 * Play holds axes for a number of steps. Catch, AssertBouncesOff and AssertOnFloor build on Play:
 * they move objects or add a trigger, step once and read the result. A frame is a 0.02-second
 * step, so 50 frames make one second.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The scene and the engine stand-in are static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test plays the example's scene through the stand-in, as the host does.</summary>
public class GameTests {
	static readonly Quaternion left = Quaternion.Euler(0, 0, 0), right = Quaternion.Euler(0, 180, 0);
	readonly GameObject player1, player2;
	readonly GameController game;

	/// <summary>
	/// xUnit creates a new instance for each test, and BuildScene clears the static scene first, so
	/// no objects, coroutines, contacts or axes carry over.
	/// </summary>
	public GameTests() {
		Program.BuildScene();
		player1 = GameObject.FindGameObjectWithTag("Player1");
		player2 = GameObject.FindGameObjectWithTag("Player2");
		game = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
	}

	/// <summary>
	/// Axes that are not named are cleared, so they read 0; the named ones stay held for every
	/// frame.
	/// </summary>
	static void Play(int frames, params (string axis, float value)[] held) {
		Input.axes.Clear();
		foreach (var (axis, value) in held) {
			Input.axes[axis] = value;
		}
		for (int i = 0; i < frames; i++) {
			SceneManager.Step();
		}
	}

	/// <summary>
	/// Only objects in the scene count: a spawned clone appears after the step that made it, and a
	/// destroyed human is gone after the step that destroyed it.
	/// </summary>
	static MinorAi[] Humans => UnityEngine.Object.FindObjectsOfType<MinorAi>();

	/// <summary>Puts the players on the same live human for one frame, then back where they stood.</summary>
	static void Catch(params GameObject[] players) {
		// Needs a live human, or Humans[0] throws. Only positions are put back, not velocities.
		var stood = players.Select(p => p.transform.position).ToArray();
		foreach (var player in players) {
			player.transform.position = Humans[0].transform.position;
		}
		Play(1);
		for (int i = 0; i < players.Length; i++) {
			players[i].transform.position = stood[i];
		}
	}

	/// <summary>A player running left into the other player's trigger collider has its velocity reversed.</summary>
	static void AssertBouncesOff(GameObject player, string otherTag) {
		// The new object joins the scene at once, and its trigger overlaps the player, so the step
		// sends OnTriggerEnter to the player's scripts. The player must already be moving left.
		var body = player.GetComponent<Rigidbody>();
		var other = new GameObject { tag = otherTag };
		other.AddComponent<Collider>().isTrigger = true;
		other.transform.position = player.transform.position;
		float before = body.velocity.x;
		Play(1);
		Assert.True(before < 0 && body.velocity.x > 0);
	}

	/// <summary>
	/// Floors are 1 high at y 0, 4, 8 and 12, and a player is 1 high, so a player resting on a
	/// floor sits 1 above it: y 1, 5, 9 or 13.
	/// </summary>
	static void AssertOnFloor(GameObject player) {
		float y = player.transform.position.y;
		Assert.Contains(new[] { 1f, 5f, 9f, 13f }, f => Math.Abs(f - y) < 0.001f);
		Assert.True(player.GetComponent<Animator>().GetBool("IsNotJumping"));
	}

	[Fact]
	public void HumansSpawnOnceASecondAtASpawnPoint() {
		// The first human is seen after frame 1 at a spawn point (x -3 or 3, y 1), and the second
		// after frame 51.
		Play(1);
		var first = Assert.Single(Humans).transform.position;
		Assert.Contains(first.x, new[] { -3f, 3f });
		Assert.Equal(1f, first.y);
		Play(49);
		Assert.Single(Humans);
		Play(1);
		Assert.Equal(2, Humans.Length);
	}

	[Fact]
	public void SpawningStopsAtTheCapAndACatchFreesASlotThatRefillsWithinASecond() {
		// 101 frames hold three spawn times (frames 1, 51 and 101), but with a cap of 1 only one
		// human lives.
		game.maxHumans = 1;
		Play(101);
		Assert.Single(Humans);
		Catch(player1);
		Assert.Empty(Humans);
		Play(50);
		Assert.Single(Humans);
	}

	[Fact]
	public void ScoreTextShowsBothPlayersEveryFrame() {
		Play(1);
		Assert.Equal("Score:\nPlayer1: 0\nPlayer2: 0", game.Score.text);
		game.addPlayer2();
		Play(1);
		Assert.Equal("Score:\nPlayer1: 0\nPlayer2: 1", game.Score.text);
	}

	[Fact]
	public void ReachingTheEndScoreShowsTheWinnerStopsSpawningAndClearsHumans() {
		// With the cap of 3, spawns at frames 1, 51 and 101 fill the scene. Three points reach
		// endScore 3, and the next frame shows the winner.
		Play(101);
		Assert.Equal(3, Humans.Length);
		Assert.False(game.Victory.enabled);
		for (int i = 0; i < 3; i++) {
			game.addPlayer1();
		}
		Play(1);
		Assert.True(game.Victory.enabled);
		Assert.Equal("Player1 Wins!", game.Victory.text);
		Assert.True(game.getEnd());
		Assert.Empty(Humans);
		Play(150);
		Assert.Empty(Humans);
	}

	[Fact]
	public void VictoryTextNamesPlayer2OrADraw() {
		Play(1);
		for (int i = 0; i < 3; i++) {
			game.addPlayer2();
		}
		Play(1);
		Assert.Equal("Player2 Wins!", game.Victory.text);
		// Three more points for Player1 make it 3 to 3, and the text is expected to change to a
		// draw.
		for (int i = 0; i < 3; i++) {
			game.addPlayer1();
		}
		Play(1);
		Assert.Equal("It's a draw!", game.Victory.text);
	}

	[Fact]
	public void HumansSwayRightThenLeftThenStartOver() {
		// The human's collider is a trigger, so Simulate skips the floor correction and friction
		// for it, and its x velocity stays exactly 2 or -2.
		Play(1);
		var body = Humans[0].GetComponent<Rigidbody>();
		// The sequence is lazy, so each frame is played only when the comparison reads its value.
		var seen = Enumerable.Range(0, 62).Select(_ => { Play(1); return body.velocity.x; });
		Assert.Equal(Enumerable.Repeat(2f, 30).Concat(Enumerable.Repeat(-2f, 31)).Append(2f), seen);
	}

	[Fact]
	public void ATouchedHumanIsCaughtAndScoresForThatPlayer() {
		Play(1);
		Catch(player1);
		Assert.Empty(Humans);
		Play(50);
		Catch(player2);
		Assert.Equal("Score:\nPlayer1: 1\nPlayer2: 1", game.Score.text);

		// A human both players reach in one frame is one point and frees one slot.
		game.maxHumans = 1;
		Play(50);
		// Either player may get this point, depending on which contact is handled first; in both
		// cases only one human leaves.
		Catch(player1, player2);
		Assert.Contains(game.Score.text, new[] { "Score:\nPlayer1: 2\nPlayer2: 1", "Score:\nPlayer1: 1\nPlayer2: 2" });
		Play(100);
		Assert.Single(Humans);
	}

	[Fact]
	public void WalkingThroughTheSpikeCostsOnePointEvenBelowZero() {
		// Player1 starts at x -6, and 40 frames of running left take it past the spike at x -8.
		Play(40, ("Horizontal1", -1));
		Assert.True(player1.transform.position.x < -8);
		Assert.Equal("Score:\nPlayer1: -1\nPlayer2: 0", game.Score.text);
	}

	[Fact]
	public void ASceneWithoutAGameControllerLogsIt() {
		// With its tag changed, the GameController is not found, and the message is expected once
		// per frame. The console is restored in finally so that later tests write to it.
		game.gameObject.tag = "Untagged";
		var log = new StringWriter();
		var console = Console.Out;
		Console.SetOut(log);
		try {
			Play(2);
		}
		finally {
			Console.SetOut(console);
		}
		Assert.Equal(2, log.ToString().Split("Cannot find 'GameController' script").Length - 1);
	}

	[Fact]
	public void Player1RunsWithinTheCapTurnsAndJumpsOnlyFromTheGround() {
		var body = player1.GetComponent<Rigidbody>();
		Play(30, ("Horizontal1", 1));
		Assert.InRange(body.velocity.x, 4, 5);
		Assert.True(body.rotation == right);
		float peak = 0;
		// Jump is held for 40 frames, but the peak must stay that of a single jump from y 1.
		for (int i = 0; i < 40; i++) {
			Play(1, ("Jump", 1));
			peak = Math.Max(peak, player1.transform.position.y);
		}
		Assert.InRange(peak, 2.5f, 2.9f);
		Assert.False(player1.GetComponent<Animator>().GetBool("IsNotJumping"));
		Play(60);
		AssertOnFloor(player1);

		Play(20, ("Horizontal1", -1));
		AssertBouncesOff(player1, "Player2");
	}

	[Fact]
	public void PlayersTurnOnlyAtAFullPressAndPlayer2IsMirrored() {
		Rigidbody body1 = player1.GetComponent<Rigidbody>(), body2 = player2.GetComponent<Rigidbody>();
		// A half press turns neither player from the start rotation. A full press turns Player1
		// toward the pressed side and Player2 the other way.
		Play(5, ("Horizontal1", 0.5f), ("Horizontal2", -0.5f));
		Assert.True(body1.rotation == left && body2.rotation == left);
		Play(1, ("Horizontal1", 1), ("Horizontal2", 1));
		Assert.True(body1.rotation == right && body2.rotation == left);
		Play(1, ("Horizontal1", -1), ("Horizontal2", -1));
		Assert.True(body1.rotation == left && body2.rotation == right);
	}

	[Fact]
	public void Player1GrabsClimbsThroughAFloorAndLetsGoAfterTheDelay() {
		var body = player1.GetComponent<Rigidbody>();
		// The first step runs Start. The ladder at x 8, y 6, 13 high, spans y -0.5 to 12.5, so the
		// next step puts the player in its trigger.
		Play(1);
		player1.transform.position = new Vector3(8, 1, 0);
		Play(1);
		Play(10, ("Grab1", 1));
		Assert.False(body.useGravity);
		Assert.Equal(0f, body.velocity.y);
		// The eleventh frame with Grab still held is expected to let go.
		Play(1, ("Grab1", 1));
		Assert.True(body.useGravity);
		Play(10);
		Play(1, ("Grab1", 1));
		Play(40, ("Vertical1", 1));
		// Above 4.5 the player is past the top of the floor at y 4.
		Assert.True(player1.transform.position.y > 4.5f);
		Assert.True(player1.GetComponent<Animator>().GetBool("IsClimbing"));
		Play(1, ("Grab1", 1));
		Assert.True(body.useGravity);
		Play(150);
		AssertOnFloor(player1);
	}

	[Fact]
	public void Player1ResetLeavesTheLadderWithFloorsBack() {
		Play(1);
		player1.transform.position = new Vector3(8, 1, 0);
		Play(1);
		Play(1, ("Grab1", 1));
		Play(20, ("Vertical1", 1));
		Play(1, ("Reset1", 1));
		// Landing at y 1 after 150 frames means the player rests on the bottom floor.
		Assert.Equal(-6f, player1.transform.position.x);
		Play(150);
		Assert.Equal(1f, player1.transform.position.y, 0.001f);
		Assert.False(player1.GetComponent<Animator>().GetBool("IsClimbing"));
	}

	[Fact]
	public void Player2RunsLeftTurningAndJumps() {
		var body = player2.GetComponent<Rigidbody>();
		Play(20, ("Horizontal2", -1));
		Assert.InRange(body.velocity.x, -5, -4);
		Assert.True(body.rotation == right);
		Play(20, ("Jump2", 1));
		Assert.True(player2.transform.position.y > 2);
		Play(80);
		AssertOnFloor(player2);
		Play(20, ("Horizontal2", -1));
		AssertBouncesOff(player2, "Player1");
	}

	[Fact]
	public void Player2WalksToTheLadderClimbsAndResets() {
		var body = player2.GetComponent<Rigidbody>();
		// From x 6, 15 frames of running right bring Player2 within reach of the ladder at x 8.
		Play(15, ("Horizontal2", 1));
		Play(1, ("Grab2", 1));
		Assert.False(body.useGravity);
		Play(30, ("Vertical2", 1));
		Assert.True(player2.transform.position.y > 4.5f);
		Play(1, ("Reset2", 1));
		Assert.Equal(6f, player2.transform.position.x);
		Play(150);
		Assert.Equal(1f, player2.transform.position.y, 0.001f);
		Assert.True(body.useGravity);
	}
}
