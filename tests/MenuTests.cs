/*
 * Drives the main menu scene with tap commands and checks what it shows, what it stores in
 * PlayerPrefs and what it logs. Each test loads "mainbar" on the fresh prefs file that Play sets
 * up. Tests seed prefs where a case needs stored progress or money. They then walk from the start
 * bar to the level pages, stage pages and car pages. The last test follows one choice into the
 * loading scene by checking the static fields it fills.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : Play
{
	/// <summary>
	/// The order is lock, price, buy, race. An owned car gives {false, false, false, true}. The
	/// next unbought car shows lock, price and buy, but not race.
	/// </summary>
	static bool[] Buttons() => new[] { "bar_lock", "bar_price", "button_buy", "button_race" }.Select(Shown).ToArray();

	[Fact]
	public void First_run_keeps_the_native_screen_size_once()
	{
		// The first load records the native 1280x720 in "width" and "height". The second load,
		// after the screen is shrunk, must not overwrite them.
		Load("mainbar");
		Assert.Equal((1280, 720), (PlayerPrefs.GetInt("width"), PlayerPrefs.GetInt("height")));
		Screen.SetResolution(640, 360, true);
		Load("mainbar");
		Assert.Equal((1280, 720), (PlayerPrefs.GetInt("width"), PlayerPrefs.GetInt("height")));
	}

	[Fact]
	public void Graphic_cycles_high_middle_low_is_saved_and_applied_at_the_next_start()
	{
		Load("mainbar");
		// Each tap steps HIGH (0) to MIDDLE (1) to LOW (2) and back to HIGH, storing the index.
		// MIDDLE is 70% of the stored native size (1280x720 becomes 896x504) and LOW is half
		// (640x360).
		Do("tap ui_graphic");
		Assert.Equal(("GRAPHIC: MIDDLE", 896, 504, 1), (Text("graphic"), Screen.width, Screen.height, PlayerPrefs.GetInt("graphic")));
		Assert.Contains("screen: 896x504", log);
		Do("tap ui_graphic");
		Assert.Equal(("GRAPHIC: LOW", 640, 2), (Text("graphic"), Screen.width, PlayerPrefs.GetInt("graphic")));
		Do("tap ui_graphic");
		Assert.Equal(("GRAPHIC: HIGH", 1280, 0), (Text("graphic"), Screen.width, PlayerPrefs.GetInt("graphic")));
		Do("tap ui_graphic");
		// After the fourth tap the saved index is 1 again, so reloading must reapply 896x504.
		// Writing 2 directly then checks that LOW is applied from prefs alone.
		Load("mainbar");
		Assert.Equal(("GRAPHIC: MIDDLE", 896, 504), (Text("graphic"), Screen.width, Screen.height));
		PlayerPrefs.SetInt("graphic", 2);
		Load("mainbar");
		Assert.Equal(("GRAPHIC: LOW", 640, 360), (Text("graphic"), Screen.width, Screen.height));
	}

	[Fact]
	public void Start_game_opens_the_levels_and_back_closes_them()
	{
		Load("mainbar");
		Do("tap ui_start_game");
		Assert.Equal((false, true), (Shown("start_bar"), Shown("mission_bar")));
		Do("tap ui_back_to_select_level");
		Assert.Equal((true, false), (Shown("start_bar"), Shown("mission_bar")));
	}

	[Fact]
	public void Quit_ends_the_program()
	{
		Load("mainbar");
		Do("tap ui_quit");
		Assert.True(Host.quit);
	}

	[Fact]
	public void Levels_browse_with_name_completion_picture_and_lock()
	{
		// Keys "1" to "4" hold placings for the first four stages; 5 lies outside the top three.
		foreach (var (key, place) in new[] { ("1", 1), ("2", 2), ("3", 3), ("4", 5) })
			PlayerPrefs.SetInt(key, place);
		Load("mainbar");
		// Pre on the first level stays on LEVEL D, so the page still shows level_00.
		Do("tap ui_start_game", "tap ui_mission_pre");
		Assert.Equal(("LEVEL D", "27 %", "level_00", false), (Text("level"), Text("level_complete"), Text("level_pic"), Shown("level_lock")));
		Do("tap ui_mission_next");
		Assert.Equal(("LEVEL C", "0 %", "level_01", true), (Text("level"), Text("level_complete"), Text("level_pic"), Shown("level_lock")));
		// Level C is locked, so entering its stages plays no_money and leaves the stage page
		// hidden.
		Do("tap ui_to_select_stage");
		Assert.Contains("sound: no_money", log);
		Assert.False(Shown("stage_all"));
		// Key "9" decides level C's lock: 4 keeps it locked and 3 opens it. The pre/next round
		// trip redraws the page so that the new value is read.
		PlayerPrefs.SetInt("9", 4);
		Do("tap ui_mission_pre", "tap ui_mission_next");
		Assert.True(Shown("level_lock"));
		PlayerPrefs.SetInt("9", 3);
		Do("tap ui_mission_pre", "tap ui_mission_next");
		Assert.False(Shown("level_lock"));
		// From level C (index 1), four taps would pass the last level (index 4), so the view stops
		// at LEVEL S with level_04.
		Do("tap ui_mission_next", "tap ui_mission_next", "tap ui_mission_next", "tap ui_mission_next");
		Assert.Equal(("LEVEL S", "level_04"), (Text("level"), Text("level_pic")));
	}

	[Fact]
	public void Stage_pages_show_placings_pictures_medals_and_locks()
	{
		foreach (var (key, place) in new[] { ("1", 1), ("2", 2), ("3", 3), ("4", 5) })
			PlayerPrefs.SetInt(key, place);
		Load("mainbar");
		Do("tap ui_start_game", "tap ui_to_select_stage");
		// Page one lists stages 1 to 3 with ordinals taken from prefs, plus medals for those
		// top-three places.
		Assert.Equal(new[] { "LEVEL D -1", "1st", "2nd", "3rd", "race__1", "race__3" },
			new[] { "stage_1", "stage_pos_1", "stage_pos_2", "stage_pos_3", "stage_pic_1", "stage_pic_3" }.Select(Text));
		Assert.Equal(new[] { "pos1", "pos2", "pos3" }, new[] { "medal_1", "medal_2", "medal_3" }.Select(Text));
		Assert.Equal(new[] { false, false, false, true, true, true }, new[] { "stage_lock_1", "stage_lock_2", "stage_lock_3", "medal_1", "medal_2", "medal_3" }.Select(Shown));
		Do("tap ui_mission_next");
		// Page two starts at stage 4, whose 5th place reads "5 th" and earns no medal. Stages 5
		// and 6 have no place, so they show "?" and are locked.
		Assert.Equal(new[] { "LEVEL D -4", "5 th", "?", "?" }, new[] { "stage_1", "stage_pos_1", "stage_pos_2", "stage_pos_3" }.Select(Text));
		Assert.Equal(new[] { false, true, true, false }, new[] { "stage_lock_1", "stage_lock_2", "stage_lock_3", "medal_1" }.Select(Shown));
		Do("tap ui_mission_next", "tap ui_mission_next");
		// With three stages per page, two more pages move the first slot from 4 to 7.
		Assert.Equal("LEVEL D -7", Text("stage_1"));
		Do("tap ui_back_to_select_level");
		Assert.Equal((true, false), (Shown("level_all"), Shown("stage_all")));
	}

	[Fact]
	public void A_locked_stage_plays_no_money_and_an_open_one_opens_the_cars()
	{
		Load("mainbar");
		// With empty prefs only stage 1 is open, so tapping stage 2 plays no_money.
		Do("tap ui_start_game", "tap ui_to_select_stage", "tap ui_stage_02");
		Assert.Contains("sound: no_money", log);
		Assert.False(Shown("car_select_all"));
		Do("tap ui_stage_01");
		Assert.Equal((true, false), (Shown("car_select_all"), Shown("mission_select_all")));
		Do("tap ui_back_to_level");
		Assert.Equal((false, true), (Shown("car_select_all"), Shown("mission_select_all")));
	}

	[Fact]
	public void Cars_browse_with_their_info_lock_price_buy_race_and_clamped_ends()
	{
		Load("mainbar");
		Do("tap ui_start_game", "tap ui_to_select_stage", "tap ui_stage_01");
		Assert.Equal(new[] { "CAR 1", "CLASS D", "SPEED :   120 KM/h", "ACCELERATION :   6 s", "BRAKE :   40 M", "TIRE :   1 g" },
			new[] { "name", "type", "speed", "acceleration", "brake", "tire" }.Select(Text));
		Assert.Equal(new[] { false, false, false, true }, Buttons());
		// Pre on the first car must keep the same spawned object, so the list does not wrap.
		var first = Menu.born_car.current_car;
		Do("tap ui_pre_car");
		Assert.Same(first, Menu.born_car.current_car);
		Do("tap ui_next_car");
		Assert.Equal(("CAR 2", "1500 $"), (Text("name"), Text("price")));
		Assert.Equal(new[] { false, true, true, false }, Buttons());
		// Car 3, two past the owned car, shows only its lock. Exactly one Player-tagged preview
		// and one mapmark remain, so the previous preview has been removed.
		Do("tap ui_next_car");
		Assert.Equal(new[] { true, false, false, false }, Buttons());
		Assert.Equal(new[] { "car_3" }, Host.scene.Where(g => g.tag == "Player").Select(g => g.name));
		Assert.Single(Host.scene, g => g.name == "mapmark");
		// From car 3, fifteen taps would reach 18; the list stops at car 17 and then ignores
		// further taps.
		for (int i = 0; i < 15; i++)
			Do("tap ui_next_car");
		var last = Menu.born_car.current_car;
		Assert.Equal(("CAR 17", "car_17"), (Text("name"), last.name));
		Do("tap ui_next_car");
		Assert.Same(last, Menu.born_car.current_car);
	}

	[Fact]
	public void Buying_the_next_car_takes_its_price_only_when_the_money_is_there()
	{
		// 1499 is one below car 2's price of 1500, so the first buy fails and keeps both money and
		// car_id. With exactly 1500 the buy succeeds and leaves 0.
		PlayerPrefs.SetInt("money", 1499);
		Load("mainbar");
		Do("tap ui_start_game", "tap ui_to_select_stage", "tap ui_stage_01", "tap ui_next_car", "tap ui_buy");
		Assert.Contains("sound: no_money", log);
		Assert.Equal((1499, 0), (PlayerPrefs.GetInt("money"), PlayerPrefs.GetInt("car_id")));
		PlayerPrefs.SetInt("money", 1500);
		Do("tap ui_buy");
		Assert.Contains("sound: cost_money", log);
		Assert.Equal((0, 1, "0 $"), (PlayerPrefs.GetInt("money"), PlayerPrefs.GetInt("car_id"), Text("money")));
		Assert.Equal(new[] { false, false, false, true }, Buttons());
	}

	[Fact]
	public void Racing_fades_out_and_hands_car_level_stage_and_track_to_the_loading_scene()
	{
		// The taps pick level 1 (C, opened by "9" = 1), then the second stage page, whose first
		// slot is stage 4. The stored "car_id" 3 passes straight through, so the race hands over
		// (3, 1, 4, "track_04").
		foreach (var (key, value) in new[] { ("9", 1), ("12", 2), ("car_id", 3) })
			PlayerPrefs.SetInt(key, value);
		Load("mainbar");
		Do("tap ui_start_game", "tap ui_mission_next", "tap ui_to_select_stage", "tap ui_mission_next", "tap ui_stage_01", "tap ui_race");
		Assert.Contains("sound: race", log);
		Assert.Equal(new[] { false, false, false }, new[] { "car_select_all", "mission_select_all", "money_bar" }.Select(Shown));
		// Race hides the menus. Within a second the mask gains more than 0.9 alpha while the
		// camera zooms below 18 degrees of field of view. The scene switch comes 0.6 s later.
		var mask = Named("mask").renderer.material;
		var alpha = mask.color.a;
		Do("wait 1");
		Assert.True(mask.color.a > alpha + 0.9f && Named("cam").camera.fieldOfView < 18);
		Do("wait 0.6");
		Assert.Equal((3, 1, 4, "track_04"), (CarSpawner.car_id, CarSpawner.level, CarSpawner.stage, loading.levelname));
		Assert.Contains("scene: loading", log);
	}
}
