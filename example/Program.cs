// The start: loads MenuScene, then reads commands from standard input until its end and prints the
// screen after each. It does Unity's part: buttons, the joystick and animation events are method
// calls, and time passes only with "wait".
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

public static class Program {
	public static void Main ()
	{
		// Scene builders must be registered first, because the load looks the scene name up in
		// Engine.scenes when the frame runs.
		Scenes.Register();
		// LoadLevel only records the name. The Frame call after it builds MenuScene and runs every
		// Awake and Start, so the first screen printed already shows the built menu.
		Application.LoadLevel("MenuScene");
		Engine.Frame();
		Console.Write(Screen());

		string line;
		// Reading stops at the end of input. Blank lines are skipped with no command and no
		// screen, so Execute never gets an empty word array.
		while ((line = Console.ReadLine()) != null) {
			if (line.Trim().Length > 0) {
				Execute(line);
				Console.Write(Screen());
			}
		}
	}

	private static float Number (string text)
	{
		return float.Parse(text, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Enums are parsed by name and a Vector2 from "x,y", so "1.5,-2" gives (1.5, -2). Anything
	/// else goes through Convert with the invariant culture, so decimals always take a point.
	/// </summary>
	private static object Parse (string text, Type type)
	{
		if (type.IsEnum) {
			return Enum.Parse(type, text);
		} else if (type == typeof(Vector2)) {
			string[] xy = text.Split(',');
			return new Vector2(Number(xy[0]), Number(xy[1]));
		}
		return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// "wait seconds", "mouse x y", "key KeyCode 0|1", or "object method args" on the named object.
	/// </summary>
	public static void Execute (string line)
	{
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);

		if (words[0] == "wait") {
			// The seconds become whole frames of Time.deltaTime: "wait 1" runs 50 frames of 0.02 s
			// and "wait 0.5" runs 25.
			Engine.Run(Number(words[1]));
		} else if (words[0] == "mouse") {
			// Both values stay in Input.axes for every later frame until the next mouse command
			// replaces them.
			Input.axes["Mouse X"] = Number(words[1]);
			Input.axes["Mouse Y"] = Number(words[2]);
		} else if (words[0] == "key") {
			KeyCode key = Enum.Parse<KeyCode>(words[1]);
			// Any third word other than "1" releases the key. A held key stays down across any
			// number of waits.
			if (words[2] == "1") Input.keys.Add(key); else Input.keys.Remove(key);
		} else {
			GameObject target = GameObject.Find(words[0]);
			MethodInfo method = null;
			// Picks the first MonoBehaviour on the object whose type has an instance method of
			// that name, public or not. The lambda stores each lookup in method, and
			// FirstOrDefault stops at the first hit, so method belongs to the behaviour returned.
			MonoBehaviour behaviour = target == null ? null : target.GetComponents<MonoBehaviour>().FirstOrDefault(b => (method = b.GetType().GetMethod(words[1], BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)) != null);

			if (behaviour == null) {
				Console.WriteLine("Nothing answers " + line);
				return;
			}

			ParameterInfo[] parameters = method.GetParameters();
			// Words after the method name fill the parameters in order, each parsed to its
			// parameter's type. Parameters with no word left take their declared default value.
			method.Invoke(behaviour, parameters.Select((p, i) => i + 2 < words.Length ? Parse(words[i + 2], p.ParameterType) : p.DefaultValue).ToArray());
		}
	}

	public static string Screen ()
	{
		StringBuilder screen = new StringBuilder("== " + Engine.loadedScene + "\n");

		if (Engine.loadedScene == "MenuScene") {
			Menu menu = GameObject.Find("Menu").GetComponent<Menu>();
			Transform[] panels = { menu.mainMenuTransform, menu.killsMenuTransform, menu.upgradesMenuTransform, menu.adventuresMenuTransform, menu.loadingMenuTransform, menu.battlesMenuTransform };
			// Hidden panels wait at x = -1000 or 1000, so the panel nearest x = 0 is the one on
			// screen. During a slide, whichever of the two panels is nearer wins.
			Transform panel = panels.OrderBy(p => Math.Abs(p.localPosition.x)).First();

			screen.AppendLine(panel.gameObject.name);
			Describe(panel, screen);
			if (menu.upgradesPopup.IsPopupActive()) {
				screen.AppendLine("Popup: " + menu.upgradesPopup.messageLabel.text.Replace("\n", " "));
			}
		} else {
			KTPlayer player = GameObject.Find("Player").GetComponent<KTPlayer>();
			AnimationState clip = player.model.animation.Cast<AnimationState>().FirstOrDefault(s => player.model.animation.IsPlaying(s.name));

			screen.AppendFormat(CultureInfo.InvariantCulture, "Player: {0} at {1} heading {2:0} clip {3}\n", player.State, player.transform.position, player.transform.rotation.eulerAngles.y, clip != null ? clip.name : "none");
			screen.AppendFormat(CultureInfo.InvariantCulture, "Stamina: {0:0.00}\n", GameObject.Find("StaminaBar").GetComponent<UISlider>().value);
			// Only active enemies are listed, so ones not yet spawned and ones already killed both
			// drop out.
			foreach (Enemy enemy in GameController.SharedController().enemies.Where(e => e.gameObject.activeSelf)) {
				screen.AppendLine(enemy.gameObject.name + ": health " + enemy.health);
			}
		}
		return screen.ToString();
	}

	/// <summary>
	/// Walks the children depth-first. An inactive child is skipped with its whole subtree, and a
	/// label prints its text. A group with a Bar_1 child prints how many of its children are
	/// active. A LevelButton prints "locked", or else how many star sprites lack "Background" in
	/// their name. Anything else is searched further down.
	/// </summary>
	private static void Describe (Transform parent, StringBuilder screen)
	{
		foreach (Transform child in parent) {
			GameObject go = child.gameObject;
			UILabel label = go.GetComponent<UILabel>();
			LevelButton button = go.GetComponent<LevelButton>();

			if (!go.activeSelf) {
				continue;
			} else if (label) {
				screen.AppendLine(go.name + ": " + label.text);
			} else if (child.FindChild("Bar_1")) {
				screen.AppendLine(go.name + ": " + child.Cast<Transform>().Count(bar => bar.gameObject.activeSelf) + " lit");
			} else if (button) {
				screen.AppendLine(go.name + ": " + (button.lockSprite.gameObject.activeSelf ? "locked" : button.starSprites.Count(s => !s.spriteName.Contains("Background")) + " stars"));
			} else {
				Describe(child, screen);
			}
		}
	}
}
