/*
 * Runs one race. Start shows an ad banner and holds a black mask and hidden HUD for five seconds.
 * It then counts down 3-2-1-GO through start_count and hands itself to the player's car
 * controller. Once start_count is 0, Update fills the lap, position, speed and time labels from
 * that controller and fades the mask. racing_end shows the result, pays prize money, stores the
 * best position in PlayerPrefs and returns to the menu through the loading scene. The ui_ methods
 * pause, resume, exit or retry.
 */
using System;
using System.Collections;
using UnityEngine;
[Serializable]
public class ingame_sys : MonoBehaviour
	{
		/// <summary>
		/// Static, so one value for all instances: 3 to 1 during the countdown, 0 once the race is
		/// on.
		/// </summary>
		[NonSerialized]
		public static int start_count;
[NonSerialized]
public static int game_pos;
public AudioClip ready_audio;
public AudioClip go_audio;
public AudioClip finish_audio;
public GameObject minimap_cam;
public GameObject music;
public GameObject final_score_bar;
public UILabel finalpos_uilabel;
public UILabel money_uilabel;
public GameObject ingameui;
public cam_control cam_control;
public UILabel start_count_uilabel;
public UILabel lap_uilabel;
public UILabel time_uilabel;
public UILabel speed_uilabel;
public UILabel pos_uilabel;
public ai_contrl[] all_ai_contrl;
public int player_id;
public int pos;
public string pos_string;
public GameObject[] all_car;
		
		public virtual IEnumerator Start (){
// ad_new is scheduled every 60 seconds, starting after 60, before the banner is set up and shown.
Main();
ad_setup();
ad_show();
// The mask starts opaque. start_count is set to 3 before the first yield, so from the first frame
// Update fades the mask out at 0.4 alpha per second.
var color = cam_control.mask.renderer.material.color;
color.a = 1;
cam_control.mask.renderer.material.color = color;
ingameui.SetActive(false);
minimap_cam.SetActive(false);
music.SetActive(false);
game_pos = 0;
start_count = 3;
start_count_uilabel.text = string.Empty;
yield return new WaitForSeconds(5);
music.SetActive(true);
ingameui.SetActive(true);
minimap_cam.SetActive(true);
AudioSource.PlayClipAtPoint(ready_audio, Vector3.zero, 1);
start_count_uilabel.text = "3";
yield return new WaitForSeconds(1);
AudioSource.PlayClipAtPoint(ready_audio, Vector3.zero, 1);
start_count = 2;
start_count_uilabel.text = "2";
yield return new WaitForSeconds(1);
AudioSource.PlayClipAtPoint(ready_audio, Vector3.zero, 1);
start_count = 1;
start_count_uilabel.text = "1";
yield return new WaitForSeconds(1);
AudioSource.PlayClipAtPoint(go_audio, Vector3.zero, 1);
start_count = 0;
// Cars are gathered at GO, and their count is shown as the field size in the position label.
all_car = GameObject.FindGameObjectsWithTag("Player");
start_count_uilabel.text = "G O !";
yield return new WaitForSeconds(1);
start_count_uilabel.text = string.Empty;
// The controller gets this reference only after the GO text has cleared.
cam_control.car_control.ingame_sys = this;
}

		
		public virtual void  Update (){
if (start_count == 0 && cam_control.car_control) {
if (cam_control.car_control.cur_lap > 0) {
// The lap total is fixed at 3. Before lap 1 is counted, the label reads 1 / 3.
lap_uilabel.text = "LAP " + cam_control.car_control.cur_lap + " / " + 3;
} else {
lap_uilabel.text = "LAP " + "1 / " + 3;
}
// A final_pos of 0 means no position yet and is shown as "?".
if (cam_control.car_control.final_pos != 0) {
pos_uilabel.text = "POS :  " + cam_control.car_control.final_pos + " / " + all_car.Length;
} else {
pos_uilabel.text = "POS :  " + "? / " + all_car.Length;
}
speed_uilabel.text = Mathf.Abs(cam_control.car_control.cur_speed).ToString("f0") + "  KM / h";
time_uilabel.text = "TIME          " + cam_control.car_control.race_time.ToString("f2") + " s";
// After the finish the score bar is up and the mask fades back in at 0.5 per second; otherwise it
// is held transparent.
if (final_score_bar.activeSelf) {
var color = cam_control.mask.renderer.material.color;
color.a += Time.deltaTime * 0.5f;
cam_control.mask.renderer.material.color = color;
} else {
var color = cam_control.mask.renderer.material.color;
color.a = 0;
cam_control.mask.renderer.material.color = color;
}
} else {
var color = cam_control.mask.renderer.material.color;
color.a -= Time.deltaTime * 0.4f;
cam_control.mask.renderer.material.color = color;
}
}

		
		public virtual void  ui_pause (){
// A time scale of 0 also stalls WaitForSeconds until ui_continue or an exit restores 1.
Time.timeScale = 0;
AudioListener.volume = 0.2f;
}

		
		public virtual void  ui_continue (){
Time.timeScale = 1;
AudioListener.volume = 1;
}

		
		public virtual void  ui_exit (){
ad_off();
Time.timeScale = 1;
AudioListener.volume = 1;
loading.levelname = "mainbar";
Application.LoadLevel("loading");
}

		
		public virtual void  ui_retry (){
ad_off();
Time.timeScale = 1;
AudioListener.volume = 1;
// levelname is left unchanged, so the loading scene loads whatever name it last held.
Application.LoadLevel("loading");
}

		
		public virtual IEnumerator racing_end (){
ad_off();
music.SetActive(false);
AudioSource.PlayClipAtPoint(finish_audio, Vector3.zero, 1);
ingameui.SetActive(false);
minimap_cam.SetActive(false);
start_count_uilabel.text = "FINISHED !";
yield return new WaitForSeconds(1);
start_count_uilabel.text = string.Empty;
yield return new WaitForSeconds(1);
final_score_bar.SetActive(true);
int final_money = 0;
// Example: at level 1, stage 2, second place pays (1+1)*1200 = 2400, plus 1*900 + 2*100, for 3500.
// Places past third get only the level and stage part.
if (cam_control.car_control.final_pos == 1) {
finalpos_uilabel.text = "1st";
final_money = (CarSpawner.level + 1) * 2000;
} else {
		if (cam_control.car_control.final_pos == 2) {
finalpos_uilabel.text = "2nd";
final_money = (CarSpawner.level + 1) * 1200;
} else {
		if (cam_control.car_control.final_pos == 3) {
finalpos_uilabel.text = "3rd";
final_money = (CarSpawner.level + 1) * 700;
} else {
finalpos_uilabel.text = cam_control.car_control.final_pos + "th";
}
}
}
final_money += CarSpawner.level * 900 + CarSpawner.stage * 100;
money_uilabel.text = final_money + "$";
// The best finish per track is kept under key level*9+stage. A missing key reads 0, so the first
// result is always stored, and afterwards only a lower position replaces it.
if (cam_control.car_control.final_pos < PlayerPrefs.GetInt((CarSpawner.level * 9 + CarSpawner.stage).ToString()) || PlayerPrefs.GetInt((CarSpawner.level * 9 + CarSpawner.stage).ToString()) == 0) {
PlayerPrefs.SetInt((CarSpawner.level * 9 + CarSpawner.stage).ToString(), cam_control.car_control.final_pos);
}
PlayerPrefs.SetInt("money", PlayerPrefs.GetInt("money") + final_money);
yield return new WaitForSeconds(3);
Time.timeScale = 1;
AudioListener.volume = 1;
loading.levelname = "mainbar";
Application.LoadLevel("loading");
}

		
		public virtual void  ad_show (){
AdMobAndroid.createBanner(AdMobAndroidAd.Admob_smartBanner, AdMobAdPlacement.BottomCenter);
}

		
		public virtual void  ad_off (){
AdMobAndroid.destroyBanner();
}

		
		public virtual void  ad_new (){
AdMobAndroid.refreshAd();
}

		
		public virtual void  ad_setup (){
AdMobAndroid.init("YOUR_ADMOB_PUBLISHER_ID");
}

		
		public virtual void  Main (){
InvokeRepeating("ad_new", 60, 60);
}
	}
