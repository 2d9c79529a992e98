/*
 * Spawns the race cars when inrace is set: Start places one AI car at each ai_pos marker, waits
 * four seconds, then places the player's car at player_pos. Prefabs come from car_all by index.
 * The static car_id, level and stage are shared by every instance and are only read in this file.
 * AI cars get random torque and top speed scaled by level and stage. The player car takes its
 * speed, torque and tire stiffness from car_info[car_id] and is then handed to the main camera's
 * cam_control.
 */
using UnityEngine;
using System.Collections;


[System.Serializable]
public class car_info{
	public string car_name;
	public string car_type;
	public int car_speed;
	public float car_acc;
	public int car_brake;
	public float car_tire;
	public int car_price;
	
	public car_info(){}
};

[System.Serializable]
public class CarSpawner : MonoBehaviour {
	public bool inrace;
	public GameObject[] car_all;
	public GameObject current_car;
	
	public car_info[] car_info;
	
	
	public GameObject[] ai_pos;
	public GameObject player_pos;

	[System.NonSerialized]
	public static int car_id;
	
	[System.NonSerialized]
	public static int level;
	
	[System.NonSerialized]
	public static int stage;
	
	public int[] race_track;
	
	
	/// <summary>
	/// Start runs as a coroutine so the four-second wait can sit between the AI and player spawns;
	/// when inrace is false nothing is spawned.
	/// </summary>
	public virtual IEnumerator Start() {
		if (inrace){
		born_ai();
		
		yield return new WaitForSeconds(4);
		
		born_player();
		}
		
	}
	
	// Update is called once per frame
	public virtual void Update() {
		
	}
	
	public virtual void  born_car ( int id_in , Vector3 pos_in , Quaternion rotation_in  ){
		// Each call overwrites current_car, and dead_car only destroys whatever this field holds
		// last.
		current_car = (GameObject)Object.Instantiate(car_all[id_in],pos_in,rotation_in);	
	}
	
	public virtual void  dead_car (){
		// current_car must carry a car_shadow component; its mapmark is destroyed before the car
		// itself.
		car_shadow cshadow = (car_shadow)current_car.GetComponent("car_shadow");
		Object.Destroy(cshadow.mapmark);
		Object.Destroy(current_car);
		return;
	}

	public virtual void  born_ai (){
		foreach(GameObject start_pos in ai_pos){
			int ai_car_id = 0;
			// Integer Random.Range excludes its upper bound, so level 0 picks ids 0–3 and level 4
			// picks 15–16; any other level keeps id 0.
			if ( level == 0 )
				ai_car_id = Random.Range(0,4);
			else if ( level == 1 )
				ai_car_id = Random.Range(4,8);
			else if ( level == 2 )
				ai_car_id = Random.Range(8,12);
			else if ( level == 3 )
				ai_car_id = Random.Range(12,15);
			else if ( level == 4 )
				ai_car_id = Random.Range(15,17);
			
			
			
			GameObject ai_car = (GameObject)Object.Instantiate(car_all[ai_car_id],start_pos.transform.position,start_pos.transform.rotation);
			ai_contrl aicontrol = (ai_contrl)ai_car.GetComponent("ai_contrl");
			// The level/stage sum is an int, divided as float. For level 2, stage 3: 21/45.1 ≈
			// 0.466, so torque ≈ 45 + 15.8 plus up to 10 random, and topSpeed ≈ 170 + 130.4 plus
			// up to 20.
			aicontrol.maxTorque = Random.value * 10 + 45 + (level * 9 + stage)/45.1f * 34;
			aicontrol.topSpeed = Random.value * 20 + 170 + (level * 9 + stage)/45.1f * 280;
			
		}
		return;
	}

	public virtual void  born_player (){
		GameObject player_car = (GameObject)Object.Instantiate(car_all[car_id],player_pos.transform.position,player_pos.transform.rotation);
		car_control ccontrol = (car_control)player_car.GetComponent("car_control");	
		//拉入参数
		ccontrol.max_speed = car_info[car_id].car_speed;
		// A lower car_acc gives more torque: car_acc 3 gives (7-3)*6+35 = 59.
		ccontrol.engine_torque = (7 - car_info[car_id].car_acc) * 6 + 35;
		// car_tire 5 gives (9 + 1.9)/1000 = 0.0109.
		ccontrol.stiffness = (car_info[car_id].car_tire *1.8f + 1.9f)/1000;
		
		// The main camera must carry cam_control; setup_car enables the car_control and points
		// SmoothFollow at it.
		cam_control caminput = (cam_control)Camera.main.GetComponent("cam_control");
		caminput.car_control = ccontrol;
		caminput.setup_car();
	}
	
	public virtual void  Main (){
		
		
	}
	
	
}
