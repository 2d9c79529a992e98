// The scenes the Unity editor would hold, built in code: each scene's objects with the game's
// scripts on them and their inspector fields joined. Art is a blank placeholder; data is made up.
using System.Linq;
using UnityEngine;

public static class Scenes
{
	/// <summary>
	/// Called by Host.Load once the old scene is gone; every name starting with "track_0", such as
	/// "track_01" or "track_05", gets the same track, and an unknown name leaves the scene empty.
	/// </summary>
	public static void Build(string name)
	{
		if (name == "logo")
			Logo();
		else if (name == "mainbar")
			Menu();
		else if (name == "loading")
			Loading();
		else if (name.StartsWith("track_0"))
			Track();
		else
			Host.Log("no scene " + name);
	}

	/// <summary>
	/// The GameObject constructor adds the object to Host.scene; x, y and z are local to the
	/// parent, or world when there is none.
	/// </summary>
	static GameObject Obj(string name, GameObject parent = null, string tag = "Untagged", float x = 0, float y = 0, float z = 0)
	{
		var g = new GameObject(name) { tag = tag };
		// Parented before the position is set, so the position below is taken relative to the
		// parent.
		if (parent)
			g.transform.parent = parent.transform;
		g.transform.localPosition = new Vector3(x, y, z);
		return g;
	}

	static UILabel Label(string name, GameObject parent, string text = "")
	{
		var l = Obj(name, parent).AddComponent<UILabel>();
		l.text = text;
		return l;
	}

	static UISprite Sprite(string name, GameObject parent) => Obj(name, parent).AddComponent<UISprite>();
	/// <summary>
	/// Switches the object off and returns it for use inside an assignment; its children are then
	/// inactive in the hierarchy too.
	/// </summary>
	static GameObject Hidden(GameObject g) { g.SetActive(false); return g; }

	static GameObject Mask()
	{
		var g = Obj("mask");
		g.AddComponent<Renderer>().material = new Material("black");
		return g;
	}

	static void Logo()
	{
		var l = Obj("logo").AddComponent<logo>();
		l.mask = Mask();
		l.title = Obj("title");
		l.logoaudio = new AudioClip("logo");
	}

	static void Loading()
	{
		var l = Obj("loading").AddComponent<loading>();
		l.bar = Obj("bar");
		l.bar.AddComponent<Renderer>();
		l.loading_mt = new[] { new Material("loading_1"), new Material("loading_2"), new Material("loading_3") };
	}

	static void Menu()
	{
		var m = Obj("menu").AddComponent<mainbar>();
		m.start_bar = Obj("start_bar");
		m.graphic_uilabel = Label("graphic", m.start_bar, "GRAPHIC: HIGH");
		// Starts hidden, so nothing under it, car selection included, runs a script or prints a
		// label until it is shown.
		m.mission_bar = Hidden(Obj("mission_bar"));
		m.mission_select_all = Obj("mission_select_all", m.mission_bar);
		m.level_all = Obj("level_all", m.mission_select_all);
		m.level_uilabel = Label("level", m.level_all);
		m.level_complete_uilabel = Label("level_complete", m.level_all);
		m.level_pic = Sprite("level_pic", m.level_all);
		m.level_lock = Obj("level_lock", m.level_all);
		m.stage_all = Obj("stage_all", m.mission_select_all);
		// Three slots: each stage array gets three entries, named _1 to _3.
		var slots = new[] { 1, 2, 3 };
		m.stage_uilabel = slots.Select(i => Label("stage_" + i, m.stage_all)).ToArray();
		m.stage_pos_uilabel = slots.Select(i => Label("stage_pos_" + i, m.stage_all)).ToArray();
		m.stage_pic = slots.Select(i => Sprite("stage_pic_" + i, m.stage_all)).ToArray();
		m.stage_lock = slots.Select(i => Obj("stage_lock_" + i, m.stage_all)).ToArray();
		m.stage_jiangpai = slots.Select(i => Sprite("medal_" + i, m.stage_all)).ToArray();
		m.car_select_all = Hidden(Obj("car_select_all", m.mission_bar));
		m.speed_uilabel = Label("speed", m.car_select_all);
		m.acc_uilabel = Label("acceleration", m.car_select_all);
		m.brake_uilabel = Label("brake", m.car_select_all);
		m.tire_uilabel = Label("tire", m.car_select_all);
		m.name_uilabel = Label("name", m.car_select_all);
		m.type_uilabel = Label("type", m.car_select_all);
		m.bar_lock = Obj("bar_lock", m.car_select_all);
		m.bar_price = Obj("bar_price", m.car_select_all);
		m.price_uilabel = Label("price", m.bar_price);
		m.button_buy = Obj("button_buy", m.car_select_all);
		m.button_race = Obj("button_race", m.car_select_all);
		m.money_bar = Obj("money_bar");
		m.money_uilabel = Label("money", m.money_bar);
		m.mask = Mask();
		m.cam = Obj("cam", y: 2, z: -7);
		m.cam.AddComponent<Camera>();
		m.cam_pos_level = new Vector3(0, 40, -20);
		m.costmoney_sound = new AudioClip("cost_money");
		m.nomoney_sound = new AudioClip("no_money");
		m.race_sound = new AudioClip("race");
		m.born_car = Spawner(false);
		// 45 entries that cycle 0 to 8: entry i holds i % 9, so entries 9 and 18 hold 0 and entry
		// 44 holds 8.
		m.born_car.race_track = Enumerable.Range(0, 45).Select(i => i % 9).ToArray();
	}

	static CarSpawner Spawner(bool inrace)
	{
		var s = Obj("spawner").AddComponent<CarSpawner>();
		s.inrace = inrace;
		// car_1 to car_17, each taken out of the scene as a prefab.
		s.car_all = Enumerable.Range(1, 17).Select(Car).ToArray();
		// Stats grow with i from 0 to 16, e.g. speed 120 to 280 and price 0 to 24000; the class
		// letter is "DCBAS"[i * 5 / 17] with integer division, so i 0-3 are D, 4-6 C, 7-10 B,
		// 11-13 A and 14-16 S.
		s.car_info = Enumerable.Range(0, 17).Select(i => new car_info
		{
			car_name = "CAR " + (i + 1),
			car_type = "CLASS " + "DCBAS"[i * 5 / 17],
			car_speed = 120 + 10 * i,
			car_acc = 6 - 0.25f * i,
			car_brake = 40 - i,
			car_tire = 1 + 0.25f * i,
			car_price = 1500 * i,
		}).ToArray();
		return s;
	}

	// A car prefab: the scripts drive copies of it.
	static GameObject Car(int number)
	{
		// Every car and every copy carries the Player tag, which Game.Car searches by.
		var car = Obj("car_" + number, tag: "Player");
		car.AddComponent<Rigidbody>();
		car.AddComponent<AudioSource>().clip = new AudioClip("engine");
		var cc = car.AddComponent<car_control>();
		// Disabled, so the host neither starts nor updates it on copies until something enables
		// it.
		cc.enabled = false;
		var ai = car.AddComponent<ai_contrl>();
		var sh = car.AddComponent<car_shadow>();
		// Links between the car's own scripts; Instantiate points them at the copy's components.
		ai.car_control = cc;
		sh.ai_contrl = ai;
		cc.car_wheel_speed_multi = 1;
		cc.all_wheel_collider = Obj("all_wheel_collider", car);
		cc.wheel_fl_rot = Obj("wheel_fl_rot", car, x: -0.8f, y: 0.4f, z: 1.3f);
		cc.wheel_fr_rot = Obj("wheel_fr_rot", car, x: 0.8f, y: 0.4f, z: 1.3f);
		cc.wheel_fl = Wheel("fl", cc.wheel_fl_rot, cc.all_wheel_collider, -0.8f, 1.3f, out cc.wheel_collider_fl);
		cc.wheel_fr = Wheel("fr", cc.wheel_fr_rot, cc.all_wheel_collider, 0.8f, 1.3f, out cc.wheel_collider_fr);
		cc.wheel_bl = Wheel("bl", car, cc.all_wheel_collider, -0.8f, -1.3f, out cc.wheel_collider_bl);
		cc.wheel_br = Wheel("br", car, cc.all_wheel_collider, 0.8f, -1.3f, out cc.wheel_collider_br);
		var body = Obj("body", car);
		// The body collider is what Game's crash command names as the contact.
		cc.car_collider = body.AddComponent<Collider>();
		body.AddComponent<AudioSource>();
		cc.crash_sound = new[] { new AudioClip("crash") };
		cc.car_smork = Obj("smoke", car);
		cc.car_smork.AddComponent<ParticleEmitter>();
		sh.shadow = Obj("shadow", car);
		sh.mapmark = Obj("mapmark", car);
		sh.mapmark.AddComponent<Renderer>().material = new Material("mapmark");
		// Takes the car and all its children out of Host.scene, so the prefab is never run or
		// found by tag; only copies are.
		Host.MakePrefab(car);
		return car;
	}

	/// <summary>
	/// Built while the car sits at the origin, so world and car-local coordinates agree: for a
	/// front wheel the mesh's world position (-0.8, 0.4, 1.3) equals its pivot's, giving it local
	/// (0, 0, 0) under that pivot.
	/// </summary>
	static GameObject Wheel(string at, GameObject parent, GameObject colliders, float x, float z, out WheelCollider collider)
	{
		collider = Obj("wheel_collider_" + at, colliders, x: x, y: 0.5f, z: z).AddComponent<WheelCollider>();
		collider.radius = 0.4f;
		collider.suspensionDistance = 0.2f;
		var mesh = Obj("wheel_" + at, parent);
		mesh.transform.position = new Vector3(x, 0.4f, z);
		var align = mesh.AddComponent<WheelAlignment_Script>();
		align.CorrespondingCollider = collider;
		align.meleeWeaponTrail = mesh.AddComponent<MeleeWeaponTrail>();
		mesh.AddComponent<AudioSource>().clip = new AudioClip("skid");
		return mesh;
	}

	// A closed loop of waypoints, the start line across the first one; the grid waits behind it.
	static void Track()
	{
		var p = Obj("path", tag: "path").AddComponent<path>();
		var loop = new[] { (0, 0), (0, 100), (60, 160), (120, 100), (120, 0), (120, -100), (60, -160), (0, -100) };
		// Eight waypoints in loop order; the last, (0, -100), leads back to the first at the
		// origin.
		p.waypoints = loop.Select((w, i) => Obj("waypoint_" + i, p.gameObject, x: w.Item1, z: w.Item2).transform).ToArray();
		// The start line sits on waypoint 0 with no rotation, so its forward is +z, toward
		// waypoint 1 at (0, 100), and Game's cross moves a car along it.
		p.start_cube = Obj("start_line", p.gameObject);
		p.start_cube.AddComponent<Collider>();
		// Tagged "low" for Game's low command, which looks it up by tag.
		Obj("verge", tag: "low").AddComponent<Collider>();

		var s = Spawner(true);
		// A staggered grid at x ±3, 6 apart in z from -10, with the player last at -28, all before
		// the line at z 0.
		s.ai_pos = new[] { Obj("grid_1", x: -3, z: -10), Obj("grid_2", x: 3, z: -16), Obj("grid_3", x: -3, z: -22) };
		s.player_pos = Obj("grid_4", x: 3, z: -28);

		// Tagged MainCamera so Camera.main finds it; Game reads the player's car from its
		// cam_control.
		var cam = Obj("main_camera", tag: "MainCamera", y: 5, z: -40);
		cam.AddComponent<Camera>();
		var follow = cam.AddComponent<cam_control>();
		follow.mask = Mask();
		cam.AddComponent<SmoothFollow>();

		var sys = Obj("ingame_sys").AddComponent<ingame_sys>();
		sys.cam_control = follow;
		sys.ready_audio = new AudioClip("ready");
		sys.go_audio = new AudioClip("go");
		sys.finish_audio = new AudioClip("finish");
		sys.minimap_cam = Obj("minimap_cam");
		sys.minimap_cam.AddComponent<Camera>();
		sys.music = Obj("music");
		sys.final_score_bar = Hidden(Obj("final_score_bar"));
		sys.finalpos_uilabel = Label("final_pos", sys.final_score_bar);
		sys.money_uilabel = Label("payout", sys.final_score_bar);
		// The countdown label has no parent, so only its own active flag decides whether it
		// prints.
		sys.start_count_uilabel = Label("count", null);
		sys.ingameui = Obj("ingameui");
		sys.lap_uilabel = Label("lap", sys.ingameui);
		sys.time_uilabel = Label("time", sys.ingameui);
		sys.speed_uilabel = Label("speed", sys.ingameui);
		sys.pos_uilabel = Label("pos", sys.ingameui);
	}
}
