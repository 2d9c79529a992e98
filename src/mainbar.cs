/*
 * Drives the main menu: the start screen, the graphics toggle, level and stage selection, car
 * browsing and buying, and launching a race. Progress lives in PlayerPrefs: money, "car_id" as the
 * highest unlocked car index, graphics settings, and each race's finishing position under the key
 * level*9 + stage number. Each button handler changes the selection fields and then calls
 * refresh_mission or refresh_info to redraw. Update eases the camera between two poses and fades
 * the mask, and load_race finally hands the selection to the race scene.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class mainbar : MonoBehaviour
{
	public UILabel graphic_uilabel;

	public GameObject mission_bar;
	public GameObject start_bar;
	public GameObject money_bar;

	public UILabel     speed_uilabel;
	public UILabel     acc_uilabel;
	public UILabel     brake_uilabel;
	public UILabel     tire_uilabel;
	public UILabel     name_uilabel;
	public UILabel     type_uilabel;
	public UILabel     price_uilabel;

	public UILabel     level_uilabel;
	public UILabel     level_complete_uilabel;
	public UISprite     level_pic;
	public GameObject   level_lock;

	public UILabel[]     stage_uilabel;
	public UILabel[]     stage_pos_uilabel;

	public UISprite[]     stage_pic;
	public GameObject[]   stage_lock;
	public UISprite[]     stage_jiangpai;

	public GameObject   car_select_all;
	public GameObject   mission_select_all;
	/// <summary>
	/// Camera pose used outside car selection; cam_pos_car is not set here but captured from the
	/// camera's scene position in Start.
	/// </summary>
	public Vector3      cam_pos_level;
	public Vector3      cam_pos_car;
	public GameObject   cam;
	public GameObject   stage_all;
	public GameObject   level_all;

	public CarSpawner  born_car;
	/// <summary>
	/// Index of the car on display, kept within 0..car_all.Length-1 by ui_next_car and ui_pre_car.
	/// </summary>
	public int          car_id;

	public GameObject   bar_lock;
	public GameObject   bar_price;
	public GameObject   button_buy;
	public GameObject   button_race;

	public UILabel      money_uilabel;

	public GameObject   mask;


	public AudioClip    costmoney_sound;
	public AudioClip    nomoney_sound;
	public AudioClip    race_sound;


	public bool         select_car;
	public bool         select_stage;
	public bool         go_racing;


	/// <summary>
	/// Offset of the first stage on the current page (0, 3 or 6), while level runs 0..4 and
	/// final_stage is the chosen 1-based stage (1..9) within the level.
	/// </summary>
	public int          stage;
	public int          level;
	public int          final_stage;


	// Use this for initialization
	public void Start ()
	{
		// A missing key reads as 0, so on first run the native resolution is stored and later
		// scaling always starts from it rather than from an already reduced screen.
		if (PlayerPrefs.GetInt("height") == 0)
		{
			PlayerPrefs.SetInt("height", Screen.height);
			PlayerPrefs.SetInt("width", Screen.width);
		}

		// Setting 0 (high) keeps the current resolution and the label as authored in the scene.
		if (PlayerPrefs.GetInt("graphic") == 1)
		{
			graphic_uilabel.text = "GRAPHIC: MIDDLE";
			Screen.SetResolution ( (int)(PlayerPrefs.GetInt("width")*0.7f) , (int)(PlayerPrefs.GetInt("height")*0.7f) , true);

		}
		else if (PlayerPrefs.GetInt("graphic") == 2)
		{
			graphic_uilabel.text = "GRAPHIC: LOW";
			Screen.SetResolution ( (int)(PlayerPrefs.GetInt("width")*0.5f) , (int)(PlayerPrefs.GetInt("height")*0.5f) , true);
		}

		// The mask starts opaque so that Update, with go_racing false, fades it in from black.
		Color tempColor = mask.renderer.material.color;
		tempColor.a = 1;
		mask.renderer.material.color = tempColor;
		

		// The camera's authored position becomes the car-view pose before the camera jumps to the
		// level-view pose.
		cam_pos_car = cam.transform.position;
		cam.transform.position = cam_pos_level;
		select_car = false;
		select_stage = false;

		
		stage_all.SetActive(false);
		level_all.SetActive(true);

		money_uilabel.text = PlayerPrefs.GetInt("money") + " $";

		ingame_sys.start_count = 3;
		car_id = PlayerPrefs.GetInt("car_id");
		// Shows the highest unlocked car, so refresh_info starts on an owned car.
		born_car.born_car(car_id, Vector3.zero, transform.rotation);
		refresh_info();
		refresh_mission();

	}
	
	// Update is called once per frame
	public void Update ()
	{

		// Lerp with t = deltaTime*5 covers a fixed share of the remaining distance each frame,
		// about 8% at 60 fps, giving an eased approach that never quite lands.
		if (select_car)
			cam.transform.position = Vector3.Lerp(cam.transform.position, cam_pos_car, Time.deltaTime*5);
		else
			cam.transform.position = Vector3.Lerp(cam.transform.position, cam_pos_level, Time.deltaTime*5);

		if (go_racing)
		{
			// Alpha grows by deltaTime each frame, so a mask starting from 0 is opaque after about
			// one second, before load_race's 1.5 second wait ends.
			cam.camera.fieldOfView = Mathf.Lerp(cam.camera.fieldOfView, 17, Time.deltaTime*5);
			Color tempColor = mask.renderer.material.color;
			tempColor.a += Time.deltaTime;
			mask.renderer.material.color = tempColor;
		}
		else
		{
			// Fades out only while visible; the last step can leave alpha slightly below zero,
			// which stops further changes.
			if (mask.renderer.material.color.a > 0)
			{
				Color tempColor = mask.renderer.material.color;
				tempColor.a -= Time.deltaTime;
				mask.renderer.material.color = tempColor;
			}
		}
	}


	// UI
	public void ui_next_car()
	{
		// Stepping past the last car restores the last index and skips the respawn, so the button
		// does nothing at the end.
		car_id ++;

		if (car_id == born_car.car_all.Length)
			car_id = born_car.car_all.Length - 1;
		else
		{
			born_car.dead_car();
			born_car.born_car(car_id, Vector3.zero, transform.rotation);
			refresh_info();
		}
	}

	/// <summary>
	/// Mirror of ui_next_car: at index 0 the decrement is undone and nothing is respawned.
	/// </summary>
	public void ui_pre_car()
	{
		car_id --;
		
		if (car_id == -1)
			car_id = 0;
		else
		{
			born_car.dead_car();
			born_car.born_car(car_id, Vector3.zero, transform.rotation);
			refresh_info();
		}
	}

	public void refresh_info()
	{
		// Three states from the stored unlock index; with a stored value of 2, cars 0-2 show Race,
		// car 3 shows price and Buy, and car 4 and up show the lock.
		if (car_id <= PlayerPrefs.GetInt("car_id"))
		{
			bar_lock.SetActive(false);
			bar_price.SetActive(false);
			button_buy.SetActive(false);
			button_race.SetActive(true);
		}
		else if (car_id == PlayerPrefs.GetInt("car_id") + 1)
		{
			bar_lock.SetActive(false);
			bar_price.SetActive(true);
			button_buy.SetActive(true);
			button_race.SetActive(false);
		}
		else 
		{
			bar_lock.SetActive(true);
			bar_price.SetActive(false);
			button_buy.SetActive(false);
			button_race.SetActive(false);
		}


		// car_info is indexed with the same car_id as car_all, so both must list cars in the same
		// order.
		speed_uilabel.text = "SPEED :   " + born_car.car_info[car_id].car_speed.ToString() + " KM/h";
		acc_uilabel.text = "ACCELERATION :   " + born_car.car_info[car_id].car_acc.ToString() + " s";
		brake_uilabel.text = "BRAKE :   " + born_car.car_info[car_id].car_brake.ToString() + " M";
		tire_uilabel.text = "TIRE :   " + born_car.car_info[car_id].car_tire.ToString() + " g";
		name_uilabel.text = born_car.car_info[car_id].car_name;
		type_uilabel.text = born_car.car_info[car_id].car_type;
		price_uilabel.text = born_car.car_info[car_id].car_price.ToString() + " $";
	}

	public void ui_buy()
	{
		// Buying raises the stored unlock index by one; the Buy button is shown only when car_id
		// equals that index plus one, so the car on display is the one unlocked.
		if (PlayerPrefs.GetInt("money") >= born_car.car_info[car_id].car_price)
		{
			PlayerPrefs.SetInt("money", PlayerPrefs.GetInt("money") - born_car.car_info[car_id].car_price);
			PlayerPrefs.SetInt("car_id", PlayerPrefs.GetInt("car_id") + 1);
			money_uilabel.text = PlayerPrefs.GetInt("money") + " $";
			AudioSource.PlayClipAtPoint(costmoney_sound, Vector3.zero);
			refresh_info();
		}
		else
			AudioSource.PlayClipAtPoint(nomoney_sound, Vector3.zero);
	}

	public void ui_race()
	{
		AudioSource.PlayClipAtPoint(race_sound, Vector3.zero);
		// Hides the menus and sets go_racing so Update zooms and fades during load_race's wait.
		ingame_sys.start_count = 0;
		car_select_all.SetActive(false);
		mission_select_all.SetActive(false);
		money_bar.SetActive(false);
		go_racing = true;
		StartCoroutine(load_race());
	}

	public IEnumerator load_race()
	{
		// The chosen car, level and stage are handed over in static fields on CarSpawner, because
		// this object is gone after the scene load.
		CarSpawner.car_id = car_id;
		CarSpawner.level = level;
		CarSpawner.stage = final_stage;
		yield return new WaitForSeconds(1.5f);
		// race_track maps the overall race index 0..44 to a track number; level 1, stage 4 reads
		// entry 12, and a value of 2 there names "track_03".
		loading.levelname = "track_0" + (born_car.race_track[level*9 + final_stage - 1] + 1);
		Application.LoadLevel("loading");
	}

	public void ui_back_to_level()
	{
		select_car = false;
		car_select_all.SetActive(false);
		mission_select_all.SetActive(true);
	}

	public void ui_to_select_stage()
	{
		// The lock's visibility, set by refresh_mission, serves as the unlock test.
		if (!level_lock.activeSelf)
		{
			stage = 0;
			
			stage_all.SetActive(true);
			level_all.SetActive(false);

			select_stage = true;

			refresh_mission();
		}
		else
			AudioSource.PlayClipAtPoint(nomoney_sound, Vector3.zero);

	}

	public void ui_back_to_select_level()
	{
		// Back leaves the stage page for the level page, or the level page for the start screen.
		if (select_stage)
		{
			stage_all.SetActive(false);
			level_all.SetActive(true);
			
			select_stage = false;
			
			refresh_mission();
		}
		else
		{
			mission_bar.SetActive(false);
			start_bar.SetActive(true);
		}
	}

	/// <summary>
	/// Each stage button adds its own position to the page offset; with stage 3, the second button
	/// gives final_stage 5.
	/// </summary>
	public void ui_stage_01()
	{
		if (!stage_lock[0].activeSelf)
		{
			select_car = true;
			car_select_all.SetActive(true);
			mission_select_all.SetActive(false);
			final_stage = stage + 1;
		}
		else
			AudioSource.PlayClipAtPoint(nomoney_sound, Vector3.zero);
	}

	public void ui_stage_02()
	{
		if (!stage_lock[1].activeSelf)
		{
			select_car = true;
			car_select_all.SetActive(true);
			mission_select_all.SetActive(false);
			final_stage = stage + 2;
		}
		else
			AudioSource.PlayClipAtPoint(nomoney_sound, Vector3.zero);
	}
	
	public void ui_stage_03()
	{
		if (!stage_lock[2].activeSelf)
		{
			select_car = true;
			car_select_all.SetActive(true);
			mission_select_all.SetActive(false);
			final_stage = stage + 3;
		}
		else
			AudioSource.PlayClipAtPoint(nomoney_sound, Vector3.zero);
	}

	public void ui_mission_next()
	{
		if (select_stage)
		{
			// Pages step 0, 3, 6; a step to 9 is clamped back to 6, and levels clamp at 4.
			stage += 3;

			if (stage == 9)
				stage = 6;
		}
		else
		{
			level ++;
			if (level == 5)
				level = 4;
		}

		refresh_mission();
	}

	public void ui_mission_pre()
	{
		if (select_stage)
		{
			stage -= 3;

			if (stage == -3)
				stage = 0;
		}
		else
		{
			level --;
			if (level == -1)
				level = 0;
		}

		refresh_mission();
	}

	/// <summary>
	/// For the stage page, the three shown races use keys level*9 + stage + 1..3; a stored 0 means
	/// not yet raced and shows "?", 1-3 are podium places, larger values print with "th".
	/// </summary>
	public void refresh_mission()
	{
		if (select_stage)
		{
			
			stage_uilabel[0].text = level_name_count() + " -" + (stage+1).ToString();
			stage_uilabel[1].text = level_name_count() + " -" + (stage+2).ToString();
			stage_uilabel[2].text = level_name_count() + " -" + (stage+3).ToString();

			if (PlayerPrefs.GetInt(((level*9+stage+1).ToString())) == 1)
				stage_pos_uilabel[0].text = "1st";
			else if (PlayerPrefs.GetInt(((level*9+stage+1).ToString())) == 2)
				stage_pos_uilabel[0].text = "2nd";
			else if (PlayerPrefs.GetInt(((level*9+stage+1).ToString())) == 3)
				stage_pos_uilabel[0].text = "3rd";
			else if (PlayerPrefs.GetInt(((level*9+stage+1).ToString())) != 0)
				stage_pos_uilabel[0].text = PlayerPrefs.GetInt(((level*9+stage+1).ToString())) + " th";
			else
				stage_pos_uilabel[0].text = "?";

			if (PlayerPrefs.GetInt(((level*9+stage+2).ToString())) == 1)
				stage_pos_uilabel[1].text = "1st";
			else if (PlayerPrefs.GetInt(((level*9+stage+2).ToString())) == 2)
				stage_pos_uilabel[1].text = "2nd";
			else if (PlayerPrefs.GetInt(((level*9+stage+2).ToString())) == 3)
				stage_pos_uilabel[1].text = "3rd";
			else if (PlayerPrefs.GetInt(((level*9+stage+2).ToString())) != 0)
				stage_pos_uilabel[1].text = PlayerPrefs.GetInt(((level*9+stage+2).ToString())) + " th";
			else
				stage_pos_uilabel[1].text = "?";

			if (PlayerPrefs.GetInt(((level*9+stage+3).ToString())) == 1)
				stage_pos_uilabel[2].text = "1st";
			else if (PlayerPrefs.GetInt(((level*9+stage+3).ToString())) == 2)
				stage_pos_uilabel[2].text = "2nd";
			else if (PlayerPrefs.GetInt(((level*9+stage+3).ToString())) == 3)
				stage_pos_uilabel[2].text = "3rd";
			else if (PlayerPrefs.GetInt(((level*9+stage+3).ToString())) != 0)
				stage_pos_uilabel[2].text = PlayerPrefs.GetInt(((level*9+stage+3).ToString())) + " th";
			else
				stage_pos_uilabel[2].text = "?";

			stage_pic[0].spriteName = "race__" + (level*9+stage+1).ToString();
			stage_pic[1].spriteName = "race__" + (level*9+stage+2).ToString();
			stage_pic[2].spriteName = "race__" + (level*9+stage+3).ToString();

			// A stage unlocks when the race before it finished in the top three; the first button
			// checks the race before this page, which for stage 0 is the previous level's ninth
			// race.
			if (PlayerPrefs.GetInt(((level*9+stage+0).ToString())) <= 3 && PlayerPrefs.GetInt(((level*9+stage+0).ToString())) != 0)
			{
				stage_lock[0].SetActive(false);
			}
			else
			{
				stage_lock[0].SetActive(true);
			}

			if (PlayerPrefs.GetInt(((level*9+stage+1).ToString())) <= 3 && PlayerPrefs.GetInt(((level*9+stage+1).ToString())) != 0)
			{
				stage_lock[1].SetActive(false);
				stage_jiangpai[0].gameObject.SetActive(true);
				stage_jiangpai[0].spriteName = "pos" + PlayerPrefs.GetInt(((level*9+stage+1).ToString()));
			}
			else
			{
				stage_lock[1].SetActive(true);
				stage_jiangpai[0].gameObject.SetActive(false);
			}

			if (PlayerPrefs.GetInt(((level*9+stage+2).ToString())) <= 3 && PlayerPrefs.GetInt(((level*9+stage+2).ToString())) != 0)
			{
				stage_lock[2].SetActive(false);
				stage_jiangpai[1].gameObject.SetActive(true);
				stage_jiangpai[1].spriteName = "pos" + PlayerPrefs.GetInt(((level*9+stage+2).ToString()));
			}
			else
			{
				stage_lock[2].SetActive(true);
				stage_jiangpai[1].gameObject.SetActive(false);
			}

			// The third stored position only sets the third medal; no lock on this page depends on
			// it.
			if (PlayerPrefs.GetInt(((level*9+stage+3).ToString())) <= 3 && PlayerPrefs.GetInt(((level*9+stage+3).ToString())) != 0)
			{
				stage_jiangpai[2].gameObject.SetActive(true);
				stage_jiangpai[2].spriteName = "pos" + PlayerPrefs.GetInt(((level*9+stage+3).ToString()));
			}
			else
			{
				stage_jiangpai[2].gameObject.SetActive(false);
			}

			// Key "0" belongs to no race, so the very first stage of the game is forced open.
			if (level*9+stage+0 == 0)
				stage_lock[0].SetActive(false);
		}
		else
		{
			level_uilabel.text = level_name_count();
			level_complete_uilabel.text = level_complete_count().ToString("f0") + " %";

			level_pic.spriteName = "level_0" + level;

			// Level n opens when key n*9, the ninth race of level n-1, holds a top-three finish;
			// level 2 reads key "18".
			if (level == 0)
				level_lock.SetActive(false);
			else if (PlayerPrefs.GetInt((level*9).ToString()) <= 3 && PlayerPrefs.GetInt((level*9).ToString()) != 0)
				level_lock.SetActive(false);
			else
				level_lock.SetActive(true);
		}
	}

	/// <summary>
	/// Sums points for the level's nine races by place, more for better places, and truncates; nine
	/// first places total about 100.1 and show as 100.
	/// </summary>
	public int level_complete_count()
	{
		float out_put = 0;
		for (int i=0 ; i<9 ; i++)
		{
			if (PlayerPrefs.GetInt((level*9+i+1).ToString()) == 0)
				continue;
			else
			{
				if (PlayerPrefs.GetInt((level*9+i+1).ToString()) == 1)
					out_put += 11.122233f;
				else if (PlayerPrefs.GetInt((level*9+i+1).ToString()) == 2)
					out_put += 7.4073253f;
				else if (PlayerPrefs.GetInt((level*9+i+1).ToString()) == 3)
					out_put += 5.555494f;
				else
					out_put += 3.174568f;
			}
		}

		return (int)out_put;
	}

	public string level_name_count()
	{
		// Stays null only for a level outside 0..4, which the clamps in ui_mission_next and
		// ui_mission_pre prevent.
		string level_name = null;
		if (level == 0)
			level_name = "LEVEL D";
		else if (level == 1)
			level_name = "LEVEL C";
		else if (level == 2)
			level_name = "LEVEL B";
		else if (level == 3)
			level_name = "LEVEL A";
		else if (level == 4)
			level_name = "LEVEL S";
		return level_name;
	}









	public void ui_quit()
	{
		Application.Quit();
	}

	public void ui_start_game()
	{
		start_bar.SetActive(false);
		mission_bar.SetActive(true);
	}

	/// <summary>
	/// Cycles high → middle → low → high, scaling the stored native size by 1, 0.7 or 0.5;
	/// 1920x1080 at middle becomes 1344x756.
	/// </summary>
	public void ui_graphic()
	{
		if (PlayerPrefs.GetInt("graphic") == 0)
		{
			graphic_uilabel.text = "GRAPHIC: MIDDLE";
			PlayerPrefs.SetInt("graphic", 1); //中
			Screen.SetResolution ( (int)(PlayerPrefs.GetInt("width")*0.7f) , (int)(PlayerPrefs.GetInt("height")*0.7f) , true);
		}
		else if (PlayerPrefs.GetInt("graphic") == 1)
		{
			graphic_uilabel.text = "GRAPHIC: LOW";
			PlayerPrefs.SetInt("graphic", 2); //低
			Screen.SetResolution ( (int)(PlayerPrefs.GetInt("width")*0.5f) , (int)(PlayerPrefs.GetInt("height")*0.5f) , true);
		}
		else if (PlayerPrefs.GetInt("graphic") == 2)
		{
			graphic_uilabel.text = "GRAPHIC: HIGH";
			PlayerPrefs.SetInt("graphic", 0); //高
			Screen.SetResolution ( PlayerPrefs.GetInt("width")*1 , PlayerPrefs.GetInt("height")*1 , true);
		}
	}
}
