/*
 * Plays track_01 and checks the race systems: ads, countdown, spawning, input, HUD, laps, AI
 * driving, recovery of cars, wheel and shadow effects, path distances, payout and pause. Most
 * tests call Race, which sets the level, stage and car the menu would pass and runs past the
 * countdown. The race is then driven with commands such as touch, tilt, cross, back and wait. Cars
 * are reached through Player (the camera's followed car), Ai (other Player-tagged cars) and Loop.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RaceTests : Play
{
	[Fact]
	public void Ads_show_at_the_start_refresh_each_minute_and_go_at_the_exit()
	{
		Race();
		Assert.Contains("ad: Admob_smartBanner shown at BottomCenter", log);
		// Race has already run 9.1 s, so 51 more puts the clock at 60.1 s. One minute mark has
		// passed, so exactly one refresh is logged.
		Do("wait 51");
		Assert.Single(log, "ad: banner refreshed");
		Do("tap ui_exit");
		Assert.Contains("ad: banner removed", log);
	}

	[Fact]
	public void Countdown_counts_three_two_one_go_with_sounds_and_shows_the_hud()
	{
		// The track is loaded without Race so that the countdown can be watched from 4.9 s, before
		// the first number shows.
		Host.Load("track_01");
		Host.Run(4.9f);
		Assert.Equal((false, 3), (Shown("ingameui"), ingame_sys.start_count));
		// Each further second shows the next count with its sound, and start_count falls from 3 to
		// 0 at "G O !". The HUD, minimap camera and music switch on at GO, and the text clears one
		// second later.
		foreach (var (text, sound, count) in new[] { ("3", "ready", 3), ("2", "ready", 2), ("1", "ready", 1), ("G O !", "go", 0) })
		{
			log.Clear();
			Host.Run(1);
			Assert.Equal((text, count), (Text("count"), ingame_sys.start_count));
			Assert.Contains("sound: " + sound, log);
		}
		Assert.Equal(new[] { true, true, true }, new[] { "ingameui", "minimap_cam", "music" }.Select(Shown));
		Host.Run(1);
		Assert.Equal("", Text("count"));
	}

	[Fact]
	public void Ai_cars_come_from_their_level_slice_with_a_bonus_by_level_and_stage()
	{
		// Each level draws its three AI cars from a slice of car numbers, read from the name after
		// "car_". Level 0 uses cars 1 to 4 and level 4 uses cars 16 and 17.
		foreach (var (level, first, last) in new[] { (0, 1, 4), (1, 5, 8), (2, 9, 12), (3, 13, 15), (4, 16, 17) })
		{
			(CarSpawner.level, CarSpawner.stage) = (level, 3);
			Load("track_01");
			Assert.Equal(3, Ai.Length);
			Assert.All(Ai, a => Assert.InRange(int.Parse(a.gameObject.name.Substring(4)), first, last));
			// For level 2, stage 3, bonus = (2*9+3)/45.1 ≈ 0.466. Torque must then lie in about
			// 60.8 to 70.8, and top speed in about 300.4 to 320.4.
			var bonus = (level * 9 + 3) / 45.1f;
			Assert.All(Ai, a => Assert.InRange(a.maxTorque, 45 + bonus * 34, 55 + bonus * 34));
			Assert.All(Ai, a => Assert.InRange(a.topSpeed, 170 + bonus * 280, 190 + bonus * 280));
		}
	}

	[Fact]
	public void The_player_car_comes_four_seconds_later_with_its_stats_and_the_camera()
	{
		CarSpawner.car_id = 4;
		Host.Load("track_01");
		// At 3.9 s only the three AI cars carry the Player tag, and by 4.2 s the fourth has
		// arrived. car_id 4 spawns "car_5" with player control on and its AI script off, and the
		// camera follows it.
		Host.Run(3.9f);
		Assert.Equal(3, GameObject.FindGameObjectsWithTag("Player").Length);
		Host.Run(0.3f);
		var p = Player;
		Assert.Equal(("car_5", 160f, 47f, true, false), (p.gameObject.name, p.max_speed, p.engine_torque, p.enabled, p.gameObject.GetComponent<ai_contrl>().enabled));
		Assert.Equal(0.0055f, p.wheel_collider_br.sidewaysFriction.stiffness, 5);
		Assert.Same(p.transform, Camera.main.gameObject.GetComponent<SmoothFollow>().target);
	}

	[Fact]
	public void Tilt_steers_and_screen_halves_drive_or_reverse_up_to_the_speed_cap()
	{
		Race();
		var p = Player;
		// A tilt of 0.5 turns the front wheel model 9 degrees and the wheel collider 4.5.
		Do("tilt 0.5");
		Assert.Equal(9, p.wheel_fl_rot.transform.localEulerAngles.y, 2);
		Assert.Equal(4.5f, p.wheel_collider_fr.transform.localEulerAngles.y, 2);
		// A touch at x 1000 drives forward and one at x 100 reverses; with both touches, reverse
		// is expected. After release, car_move eases toward zero over 0.3 s rather than jumping.
		foreach (var (touch, move) in new[] { ("touch 1000", 1), ("touch 100", -1), ("touch 100 1000", -1) })
		{
			Do(touch, "wait 0.5");
			Assert.Equal(move, p.car_move, 2);
		}
		Do("touch", "wait 0.3");
		Assert.InRange(p.car_move, -0.9f, -0.2f);
		Do("touch 1000", "wait 2");
		Assert.True(p.wheel_collider_bl.motorTorque > 20);
		// At speed 100 the motor torque must fall to 10 or less.
		Do("speed 100", "wait 0.5");
		Assert.InRange(p.wheel_collider_bl.motorTorque, 0, 10);
	}

	[Fact]
	public void Hud_shows_lap_position_speed_and_time()
	{
		Race();
		Do("speed 20", "wait 1");
		Assert.Equal(("LAP 1 / 3", "POS :  ? / 4", "55  KM / h"), (Text("lap"), Text("pos"), Text("speed")));
		Assert.StartsWith("TIME          2.", Text("time"));
		Do("cross", "cross");
		Assert.Equal("LAP 2 / 3", Text("lap"));
	}

	[Fact]
	public void Laps_count_at_the_line_backwards_take_one_off_and_the_fourth_crossing_finishes()
	{
		Race();
		var p = Player;
		// Going backwards at the start does not push cur_lap below 0. After two crossings and one
		// backwards pass, cur_lap is 1 while real_lap stays at 2.
		Do("back");
		Assert.Equal(0, p.cur_lap);
		Do("cross", "cross", "back");
		Assert.Equal((1, 2), (p.cur_lap, p.real_lap));
		// The net crossing count (2 - 1 + 3) reaches four, which finishes the race in first place.
		Do("cross", "cross", "cross");
		Assert.Equal((true, 3, 1), (p.finish, p.cur_lap, p.final_pos));
		// 0.2 s after the finish the result is logged and the car passes to its AI script. Player
		// control goes off, front grip becomes 0.015 and steering is copied from the AI.
		Do("wait 0.2");
		Assert.Contains(log, l => l.StartsWith("finished at"));
		var ai = p.gameObject.GetComponent<ai_contrl>();
		Assert.Equal((false, true), (p.enabled, ai.enabled));
		Assert.Equal(0.015f, p.wheel_collider_fl.sidewaysFriction.stiffness);
		Assert.Equal(ai.newSteer, p.wheel_collider_fl.steerAngle);
	}

	[Fact]
	public void Ai_steers_to_the_side_of_its_waypoint_and_wraps_round_the_loop()
	{
		// The first AI car faces +z with waypoint 1 as its target. Positions at x -50 and x 100
		// must give steer of opposite sign, and the steer goes straight to the front wheel
		// collider. Reaching the last waypoint wraps the target to 0.
		Race();
		var ai = Ai[0];
		ai.transform.rotation = Quaternion.identity;
		ai.currentPathObj = 1;
		ai.transform.position = new Vector3(-50, 0, 50);
		ai.GetSteer();
		Assert.True(ai.newSteer > 0);
		Assert.Equal(ai.newSteer, ai.car_control.wheel_collider_fr.steerAngle);
		ai.transform.position = new Vector3(100, 0, 50);
		ai.GetSteer();
		Assert.True(ai.newSteer < 0);
		ai.currentPathObj = Loop.waypoints.Length - 1;
		ai.transform.position = Loop.waypoints[^1].position;
		ai.GetSteer();
		Assert.Equal(0, ai.currentPathObj);
	}

	[Fact]
	public void Ai_drives_both_rear_wheels_below_top_speed_and_brakes_above_it()
	{
		Race();
		var ai = Ai[0];
		var c = ai.car_control;
		// Both rear wheels get the full maxTorque and 0.015 grip. Setting only the left rear rpm
		// to 10000 counts as over top speed: torque is cut and both rear brakes get 10.
		Assert.Equal((0.015f, 0.015f), (c.wheel_collider_bl.sidewaysFriction.stiffness, c.wheel_collider_br.sidewaysFriction.stiffness));
		Assert.Equal((ai.maxTorque, ai.maxTorque), (c.wheel_collider_bl.motorTorque, c.wheel_collider_br.motorTorque));
		c.wheel_collider_bl.rpm = 10000;
		Do("wait 0.1");
		Assert.Equal((0f, 10f, 10f), (c.wheel_collider_br.motorTorque, c.wheel_collider_bl.brakeTorque, c.wheel_collider_br.brakeTorque));
	}

	[Fact]
	public void Ai_laps_count_both_ways_and_its_finish_counts_once()
	{
		Race();
		var ai = Ai[1];
		// AI laps follow the player's rule. After its fourth net crossing the car finishes and
		// game_pos becomes 1. Crossing again must not count a second finish.
		Do("back 1");
		Assert.Equal(0, ai.cur_lap);
		Do("cross 1", "cross 1", "back 1");
		Assert.Equal((1, 2), (ai.cur_lap, ai.real_lap));
		Do("cross 1", "cross 1", "cross 1");
		Assert.Equal((true, 1), (ai.finish, ingame_sys.game_pos));
		Do("back 1", "cross 1");
		Assert.Equal(1, ingame_sys.game_pos);
	}

	[Fact]
	public void Flipped_cars_are_righted_and_a_stuck_ai_car_is_put_back_on_the_path()
	{
		Race();
		var (p, ai) = (Player.transform, Ai[0].transform);
		var (y, aiy) = (p.position.y, ai.position.y);
		// "flip" turns the player over and "flip 0" turns the first AI car. Within 3.5 s both are
		// upright again and lifted exactly 1 unit.
		ai.rigidbody.velocity = Vector3.forward * 10;
		Do("flip", "flip 0");
		Assert.True(p.up.y < 0 && ai.up.y < 0);
		Do("wait 3.5");
		Assert.True(p.up.y > 0.99f && ai.up.y > 0.99f);
		Assert.Equal((y + 1, aiy + 1), (p.position.y, ai.position.y));
		// An AI car moved far off the track is placed within 2 units of a waypoint within 0.4 s.
		var stuck = Ai[2].transform;
		stuck.position = new Vector3(500, -300, 500);
		Do("wait 0.4");
		Assert.Contains(Loop.waypoints, w => Vector3.Distance(w.position, stuck.position) <= 2);
	}

	[Fact]
	public void A_crash_plays_a_crash_sound()
	{
		Race();
		Do("crash");
		Assert.Contains("sound: crash", log);
	}

	[Fact]
	public void Low_ground_brakes_every_wheel_and_smokes_until_the_car_leaves_it()
	{
		Race();
		var p = Player;
		var wheels = new[] { p.wheel_collider_fl, p.wheel_collider_fr, p.wheel_collider_bl, p.wheel_collider_br };
		// On low ground all four wheels brake above 17 and the smoke emits above 30. Three seconds
		// later both have dropped below 1.
		Do("speed 20", "wait 1", "low");
		Assert.All(wheels, w => Assert.True(w.brakeTorque > 17));
		Assert.True(p.car_smork.particleEmitter.maxEmission > 30);
		Do("wait 3");
		Assert.All(wheels, w => Assert.True(w.brakeTorque < 1));
		Assert.True(p.car_smork.particleEmitter.maxEmission < 1);
	}

	[Fact]
	public void The_camera_drifts_with_no_car_then_follows_the_player_car()
	{
		Host.Load("track_01");
		Host.Run(1);
		var cam = Camera.main.transform;
		var x = cam.position.x;
		Host.Run(1);
		// With no car yet, the camera slides 6 units along x per second. Once the player car
		// exists, the camera keeps a flat distance of 10 and looks at the car.
		Assert.Equal(x + 6, cam.position.x, 1);
		Host.Run(4);
		var car = Player.transform.position;
		Assert.Equal(10, new Vector3(car.x - cam.position.x, 0, car.z - cam.position.z).magnitude, 2);
		Assert.True(Vector3.Dot(cam.forward, (car - cam.position).normalized) > 0.95f);
	}

	[Fact]
	public void Shadows_lie_on_the_ground_and_the_player_marker_stands_out()
	{
		Race();
		var p = Player.gameObject.GetComponent<car_shadow>();
		var ai = Ai[0].gameObject.GetComponent<car_shadow>();
		// The player's map mark sits higher (1050 against 1030), is 21 times larger and has no
		// red, so it stands apart from the AI marks. The mark tracks the car's x and z.
		Assert.Equal((1050f, 21f, 0f), (p.mapmark.transform.position.y, p.mapmark.transform.localScale.x, p.mapmark.renderer.material.color.r));
		Assert.Equal((1030f, 1f, 1f), (ai.mapmark.transform.position.y, ai.mapmark.transform.localScale.x, ai.mapmark.renderer.material.color.r));
		p.transform.position = new Vector3(10, 2, 20);
		Do("wait 0.1");
		// With the car at height 2 the shadow lies on the ground at y 0.
		Assert.Equal(0, p.shadow.transform.position.y, 3);
		Assert.Equal((10f, 20f), (p.mapmark.transform.position.x, p.mapmark.transform.position.z));
		p.transform.position = new Vector3(10, 50, 20);
		Do("wait 0.1");
		Assert.Equal(-50, p.shadow.transform.position.y, 3);
	}

	[Fact]
	public void Wheels_sit_on_the_ground_and_a_slide_draws_trails_with_a_skid_sound()
	{
		Race();
		var p = Player;
		var wheels = new[] { p.wheel_fl, p.wheel_fr, p.wheel_bl, p.wheel_br };
		// Wheels rest at y 0.4. A slip of 20 starts trails on every wheel and the skid sound,
		// whose pitch settles at 1.05; a slip of 5 stops both. With the car raised to y 5, the
		// rear wheel sits 0.3 above it.
		Assert.All(wheels, w => Assert.Equal(0.4f, w.transform.position.y, 3));
		Do("slip 20");
		Assert.All(wheels, w => Assert.True(w.GetComponent<MeleeWeaponTrail>().Emit));
		Assert.Contains("sound: skid", log);
		Do("wait 2");
		Assert.All(wheels, w => Assert.Equal(1.05f, w.GetComponent<AudioSource>().pitch, 2));
		Do("slip 5");
		Assert.All(wheels, w => Assert.False(w.GetComponent<MeleeWeaponTrail>().Emit || w.GetComponent<AudioSource>().isPlaying));
		p.transform.position = new Vector3(0, 5, 0);
		Do("wait 0.1");
		Assert.Equal(5.3f, p.wheel_bl.transform.position.y, 3);
	}

	[Fact]
	public void The_path_knows_its_loop_length_and_the_distance_left()
	{
		Race();
		// The loop is four 100-unit sides plus four 60-by-60 diagonals of 60√2 ≈ 84.85, about
		// 739.4 in all. The distance left from waypoint 1 is the loop less one 100 side.
		var loop = 400 + 4 * System.MathF.Sqrt(2 * 60 * 60);
		Assert.Equal(loop, Loop.path_length, 2);
		Assert.Equal(loop - 100, Loop.every_path_length[1], 2);
		var p = Player;
		p.currentPathObj = 1;
		p.transform.position = Loop.waypoints[2].position;
		// Reaching waypoint 2 moves the target to 2, and road_last becomes three laps less 100 and
		// less the segment from waypoint 1 to 2. Reaching waypoint 0 from the last waypoint wraps
		// the target and resets road_last to three full laps. Far off the path, road_last is
		// 99999.
		p.GetSteer();
		Assert.Equal(2, p.currentPathObj);
		Assert.Equal(loop * 3 - 100 - Vector3.Distance(Loop.waypoints[1].position, Loop.waypoints[2].position), p.road_last, 2);
		p.currentPathObj = Loop.waypoints.Length - 1;
		p.transform.position = Loop.waypoints[0].position;
		p.GetSteer();
		Assert.Equal(0, p.currentPathObj);
		Assert.Equal(loop * 3, p.road_last, 2);
		p.currentPathObj = 3;
		p.transform.position = new Vector3(500, 0, 500);
		p.GetSteer();
		Assert.Equal(99999, p.road_last);
	}

	[Fact]
	public void The_finish_pays_by_place_level_and_stage_keeps_the_best_place_and_returns_to_the_menu()
	{
		// Level 1, stage 2 keeps its best place under key "11". A win replaces the stored 2 with
		// 1, pays 5100 and adds it to the 100 held, giving 5200. 4.5 s after the score bar, the
		// menu is back showing the new total.
		PlayerPrefs.SetInt("11", 2);
		PlayerPrefs.SetInt("money", 100);
		Race(level: 1, stage: 2);
		Do("cross", "cross", "cross", "cross", "wait 2.1");
		Assert.True(Shown("final_score_bar"));
		Assert.Equal(("1st", "5100$", 1, 5200), (Text("final_pos"), Text("payout"), PlayerPrefs.GetInt("11"), PlayerPrefs.GetInt("money")));
		Do("wait 4.5");
		Assert.NotNull(Menu);
		Assert.Equal("5200 $", Text("money"));
	}

	[Fact]
	public void Lower_places_pay_less_and_never_replace_a_better_best_place()
	{
		// Each AI car i crosses four times and finishes first. One, two or three cars ahead give
		// 2nd (3500), 3rd (2500) or 4th (1100), and the stored 1st is kept.
		foreach (var (ahead, place, pay) in new[] { (1, "2nd", "3500$"), (2, "3rd", "2500$"), (3, "4th", "1100$") })
		{
			PlayerPrefs.SetInt("11", 1);
			Race(level: 1, stage: 2);
			for (int i = 0; i < ahead; i++)
				Do(Enumerable.Repeat("cross " + i, 4).ToArray());
			Do("cross", "cross", "cross", "cross", "wait 2.1");
			Assert.Equal((place, pay, 1), (Text("final_pos"), Text("payout"), PlayerPrefs.GetInt("11")));
		}
	}

	[Fact]
	public void Pause_stops_time_continue_resumes_and_retry_and_exit_leave_the_race()
	{
		Race();
		// While paused, race_time stays still and the listener volume drops to 0.2, and continue
		// restarts the clock. Retry reloads track_01, which shows as a second scene log entry.
		// Exit from pause restores time scale and volume to 1 and returns to the menu.
		Do("tap ui_pause", "wait 1");
		var t = Player.race_time;
		Do("wait 1");
		Assert.Equal((t, 0.2f), (Player.race_time, AudioListener.volume));
		Do("tap ui_continue", "wait 1");
		Assert.True(Player.race_time > t + 0.9f);
		Do("tap ui_retry", "wait 1.1");
		Assert.Equal(2, log.Count(l => l == "scene: track_01"));
		Do("tap ui_pause", "tap ui_exit", "wait 1.1");
		Assert.Equal((1f, 1f), (Time.timeScale, AudioListener.volume));
		Assert.NotNull(Menu);
	}
}
