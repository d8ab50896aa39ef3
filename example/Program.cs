using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Does the host's part: builds the scene that a Unity scene file would hold, and plays it from
/// lines of controls typed on standard input.
/// </summary>
public static class Program {
	public static void Main() {
		BuildScene();
		string line;
		while ((line = Console.ReadLine()) != null) {
			var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			var axes = words.Skip(1).Select(w => w.Split('=')).ToList();
			if (words.Length == 0 || !int.TryParse(words[0], out int frames) || frames < 0
				|| axes.Any(a => a.Length != 2 || !float.TryParse(a[1], NumberStyles.Float, CultureInfo.InvariantCulture, out _))) {
				Console.WriteLine("cannot read \"" + line + "\": expected FRAMES [Axis=value ...]");
				continue;
			}
			Input.axes.Clear();
			foreach (var a in axes) {
				Input.axes[a[0]] = float.Parse(a[1], CultureInfo.InvariantCulture);
			}
			for (int i = 0; i < frames; i++) {
				SceneManager.Step();
			}
			Console.WriteLine(Report());
		}
	}

	/// <summary>The time, both players' positions, the live humans, the score and the Victory text while shown.</summary>
	static string Report() {
		var game = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
		Vector3 p1 = GameObject.FindGameObjectWithTag("Player1").transform.position;
		Vector3 p2 = GameObject.FindGameObjectWithTag("Player2").transform.position;
		return string.Format(CultureInfo.InvariantCulture, "t={0:F2} Player1=({1:F2}, {2:F2}) Player2=({3:F2}, {4:F2}) humans={5} {6}{7}",
			SceneManager.time, p1.x, p1.y, p2.x, p2.y, UnityEngine.Object.FindObjectsOfType<MinorAi>().Length,
			game.Score.text?.Replace('\n', ' '), game.Victory.enabled ? " | " + game.Victory.text : "");
	}

	/// <summary>Builds a new scene: four floors, a ladder, a spike, two spawn points, the human prefab, the game controller and both players.</summary>
	public static void BuildScene() {
		SceneManager.Clear();
		var floors = Enumerable.Range(0, 4).Select(i => Box("Floor", 0, 4 * i, 20, 1, false)).ToArray();
		Box("Ladder", 8, 6, 1, 13, true);
		Box("Untagged", -8, 1, 1, 1, true).AddComponent<HazardScript>();

		var human = new GameObject(asset: true);
		human.AddComponent<Rigidbody>().useGravity = false;
		human.AddComponent<Collider>().isTrigger = true;
		human.AddComponent<MinorAi>().sway = 30;

		var game = new GameObject { tag = "GameController" }.AddComponent<GameController>();
		game.spawn1 = Place(new GameObject(), -3, 1).transform;
		game.spawn2 = Place(new GameObject(), 3, 1).transform;
		game.human = human;
		game.maxHumans = 3;
		game.endScore = 3;
		game.Score = game.gameObject.AddComponent<Text>();
		game.Victory = new GameObject().AddComponent<Text>();

		Player<PlayerMovement>("Player1", -6, floors);
		Player<PlayerMovement2>("Player2", 6, floors);
	}

	static GameObject Place(GameObject obj, float x, float y) {
		obj.transform.position = new Vector3(x, y, 0);
		return obj;
	}

	static GameObject Box(string tag, float x, float y, float width, float height, bool trigger) {
		var obj = Place(new GameObject { tag = tag }, x, y);
		var box = obj.AddComponent<Collider>();
		box.size = new Vector3(width, height, 1);
		box.isTrigger = trigger;
		return obj;
	}

	/// <summary>PlayerMovement and PlayerMovement2 share their public fields but no type, so they are set by name.</summary>
	static void Player<T>(string tag, float x, GameObject[] floors) where T : MonoBehaviour, new() {
		var obj = Box(tag, x, 1, 1, 1, false);
		obj.AddComponent<Rigidbody>();
		obj.AddComponent<Animator>();
		dynamic movement = obj.AddComponent<T>();
		movement.moveSpeed = 50f;
		movement.jumpForce = 6f;
		movement.vCap = new Velocitycap { xMin = -5, xMax = 5, yMin = -8, yMax = 8, zMin = 0, zMax = 0 };
		movement.collisionS = new collisionStorage();
		movement.floor1 = floors[0];
		movement.floor2 = floors[1];
		movement.floor3 = floors[2];
		movement.floor4 = floors[3];
	}
}
