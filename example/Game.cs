// The player's side of the Unity player: loads the first scene, turns typed commands into input
// and engine events, runs frames, and prints what changed on screen after each command.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Game
{
	/// <summary>
	/// Text or sprite name last printed for each label or sprite, so Show prints a value only when
	/// it changes.
	/// </summary>
	static readonly Dictionary<Component, string> shown = new Dictionary<Component, string>();
	/// <summary>
	/// Each object's activeSelf as of the last Show; an object seen for the first time is only
	/// recorded, and later flips print shown or hidden.
	/// </summary>
	static readonly Dictionary<GameObject, bool> active = new Dictionary<GameObject, bool>();
	static string screen;

	public static void Begin(string prefs)
	{
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		PlayerPrefs.Open(prefs);
		Host.build = name =>
		{
			Host.Log("scene: " + name);
			Scenes.Build(name);
		};
		Host.quit = false;
		Time.timeScale = 1;
		AudioListener.volume = 1;
		Input.touches = new Touch[0];
		Input.acceleration = Vector3.zero;
		Screen.SetResolution(1280, 720, true);
		screen = null;
		Host.Load("logo");
		Show();
	}

	public static void Command(string line)
	{
		// Runs of spaces count as one, and a blank line does nothing, not even a frame.
		var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0)
			return;
		// A missing or malformed argument throws here, and the catch below turns that into a
		// "can't" line with no frame run.
		float F(int i) => float.Parse(w[i], CultureInfo.InvariantCulture);
		// Car index for cross, back and flip: "cross 2" gives AI car 2, while "cross" or "cross x"
		// gives -1, the player.
		int n = w.Length > 1 && int.TryParse(w[1], out var k) ? k : -1;
		try
		{
			switch (w[0])
			{
				case "tap": Tap(w.Length > 1 ? w[1] : ""); break;
				// One touch per argument at that x and mid-height: "touch 100 1180" at 720 high
				// gives (100, 360) and (1180, 360), and "touch" alone clears them.
				case "touch": Input.touches = w.Skip(1).Select(x => new Touch { position = new Vector2(float.Parse(x, CultureInfo.InvariantCulture), Screen.height / 2f) }).ToArray(); break;
				case "tilt": Input.acceleration = new Vector3(F(1), 0, 0); break;
				// Runs round(seconds × 30) frames itself, e.g. "wait 1" runs 30, so the single
				// frame below is skipped for it.
				case "wait": Host.Run(F(1)); break;
				case "speed": Car(-1).rigidbody.velocity = Car(-1).transform.forward * F(1); break;
				case "cross": case "back": Cross(Car(n), w[0] == "cross"); break;
				case "crash": Car(-1).gameObject.SendMessage("OnCollisionEnter", new Collision { contacts = new[] { new ContactPoint { thisCollider = Player().car_collider } } }); break;
				case "low": Car(-1).gameObject.SendMessage("OnCollisionStay", new Collision { collider = GameObject.FindWithTag("low").GetComponent<Collider>() }); break;
				case "flip": Car(n).transform.rotation = Quaternion.AngleAxis(180, Car(n).transform.forward) * Car(n).transform.rotation; break;
				case "slip":
					var p = Player();
					foreach (var wheel in new[] { p.wheel_collider_fl, p.wheel_collider_fr, p.wheel_collider_bl, p.wheel_collider_br })
					{
						wheel.isGrounded = true;
						wheel.hit.sidewaysSlip = F(1);
					}
					break;
				default: Host.Log("unknown command: " + line); return;
			}
		}
		catch (Exception e)
		{
			Host.Log("can't " + line + ": " + e.Message);
			return;
		}
		if (w[0] != "wait")
			Host.Frame();
		Show();
	}

	// A button sends its name to the scene's UI script, as NGUI's button does.
	static void Tap(string button)
	{
		var ui = (MonoBehaviour)UnityEngine.Object.FindObjectOfType<mainbar>() ?? UnityEngine.Object.FindObjectOfType<ingame_sys>();
		// GetMethod without flags finds only public methods, so only those count as buttons,
		// though SendMessage would reach private ones too.
		if (ui == null || ui.GetType().GetMethod(button) == null)
			Host.Log("no button " + button);
		else
			ui.gameObject.SendMessage(button);
	}

	static car_control Player() => ((cam_control)Camera.main.GetComponent("cam_control")).car_control;

	// The player's car (-1), or AI car n in spawn order.
	static Component Car(int n) => n < 0 ? Player() :
		GameObject.FindGameObjectsWithTag("Player").Where(g => !Player() || g != Player().gameObject).ElementAt(n).transform;

	static void Cross(Component car, bool forwards)
	{
		var line = GameObject.FindWithTag("path").GetComponent<path>().start_cube;
		var body = car.rigidbody;
		var was = body.velocity;
		// The car moves 10 along or against the line's forward during enter and exit, so its
		// scripts can tell the direction; its own velocity is put back after.
		body.velocity = line.transform.forward * (forwards ? 10 : -10);
		car.gameObject.SendMessage("OnTriggerEnter", line.GetComponent<Collider>());
		car.gameObject.SendMessage("OnTriggerExit", line.GetComponent<Collider>());
		body.velocity = was;
	}

	/// <summary>Prints the screen size, labels' and sprites' new text, and objects shown or hidden.</summary>
	public static void Show()
	{
		// Assigns and compares in one step: the size prints only when it differs from the last one
		// printed.
		if (screen != (screen = Screen.width + "x" + Screen.height))
			Host.Log("screen: " + screen);
		foreach (var g in Host.scene.ToArray())
		{
			if (active.TryGetValue(g, out var was) && was != g.activeSelf)
				Host.Log((g.activeSelf ? "shown: " : "hidden: ") + g.name);
			active[g] = g.activeSelf;
			foreach (var c in g.GetComponents<Component>())
			{
				var text = (c as UILabel)?.text ?? (c as UISprite)?.spriteName;
				// Only objects active in the hierarchy print, so a change under a hidden parent
				// waits until it shows; a label first met with empty text prints nothing, since
				// the default is "".
				if (text != null && g.activeInHierarchy && shown.GetValueOrDefault(c, "") != text)
					Host.Log(g.name + " = " + (shown[c] = text));
			}
		}
		// !g is Unity's null test, true for destroyed objects, so entries of objects gone with an
		// old scene are dropped.
		foreach (var gone in active.Keys.Where(g => !g).ToArray())
			active.Remove(gone);
	}
}
