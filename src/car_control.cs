/*
 * Drives a touch-and-tilt car: Update turns screen touches into a throttle, phone tilt into
 * steering, and applies both to four wheel colliders, while spinning the visible wheels and
 * setting engine pitch and smoke. Collision and trigger callbacks add crash sounds, braking on
 * "low" surfaces and lap counting at the path's start cube. After the last lap, finish_race
 * registers the placing with ingame_sys and hands the car to its ai_contrl component. Start must
 * run first: it schedules check_flip through Main, fetches the waypoints and sets the wheels'
 * sideways stiffness, which Update later eases back toward.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class car_control : MonoBehaviour {
	
public float max_speed = 0;
public float engine_torque = 0;
/// <summary>
/// Sideways friction stiffness that Update restores the wheels to after braking, and that Start
/// applies at launch.
/// </summary>
public float stiffness = 0.0025f;
/// <summary>
/// Remaining race distance from GetSteer: the waypoint's path offset, plus whole laps left, plus
/// the distance to that waypoint.
/// </summary>
public float road_last = 0;
/// <summary>
/// Highest lap reached; cur_lap can fall when the car backs over the line, but real_lap never does.
/// </summary>
public int real_lap = 0;
public int cur_lap = 0;
public float race_time = 0;
public float cur_speed = 0;

public int race_start_count = 3;
public bool finish = false;
public int final_pos = 0;
public int path_active = 0;
public int currentPathObj = 0;
/// <summary>
/// Radius within which a waypoint counts as reached in GetSteer.
/// </summary>
public float distFromPath = 30;  
/// <summary>
/// 999 after a GetSteer scan that found no waypoint within range, 0 otherwise.
/// </summary>
public int findobj  = 0;

public int shift_level = 0;
public float[] shift_value;
public float stop_value = 0;
public float friction_value = 0;
public float speed_up_value = 0;
public float car_wheel_speed_multi = 0;



public Collider car_collider;

public GameObject wheel_fl;
public GameObject wheel_fr;
public GameObject wheel_bl;
public GameObject wheel_br;

public GameObject wheel_fl_rot;
public GameObject wheel_fr_rot;

public WheelCollider wheel_collider_fl;
public WheelCollider wheel_collider_fr;
public WheelCollider wheel_collider_bl;
public WheelCollider wheel_collider_br;

public GameObject all_wheel_collider;

public AudioClip[] crash_sound;

public GameObject car_smork;
public float car_speed = 0;
public float car_dir = 0;
public float car_rot_lerp = 0;
public bool car_stop = false;

/// <summary>
/// Throttle from touches, eased between -1 and 1 and scaled by engine_torque to give motor torque.
/// </summary>
public float car_move = 0;

public float sound_volume = 0;

public float fliptime = 0;
public GameObject path_obj;
public path path_com;
public Transform[] path;

public ingame_sys ingame_sys;




	
	// Use this for initialization
	void Start () {
	// Schedules check_flip before anything else, so flip recovery runs from the first frame.
	Main();
	real_lap = 1;
	ai_contrl a =    gameObject.GetComponent("ai_contrl") as ai_contrl;
	a.enabled = false;
	// Dropping the centre of mass to the body's origin height makes the car harder to roll.
	rigidbody.centerOfMass = new Vector3 (rigidbody.centerOfMass.x , 0 , rigidbody.centerOfMass.z);
		
	path_obj = GameObject.FindWithTag("path");
	if(path_obj)
	path_com = path_obj.GetComponent("path") as path;
	if(path_com)
	path = path_com.waypoints;
	WheelFrictionCurve friction = wheel_collider_fl.sidewaysFriction;
	friction.stiffness = stiffness;
	wheel_collider_fl.sidewaysFriction = friction;
	friction = wheel_collider_fr.sidewaysFriction;
	friction.stiffness = stiffness;
	wheel_collider_fr.sidewaysFriction = friction;
	friction = wheel_collider_bl.sidewaysFriction;
	friction.stiffness = stiffness;
	wheel_collider_bl.sidewaysFriction = friction;
	friction = wheel_collider_br.sidewaysFriction;
	friction.stiffness = stiffness;
	wheel_collider_br.sidewaysFriction = friction;


	
}

public bool hold_right = false;
public bool hold_left = false;
	
	// Update is called once per frame
void Update () {

// Tilt sets steering; a full sideways tilt of 1 gives car_dir 0.6, so 18 degrees on the visible
// wheels and 9 on the colliders.
car_dir = Input.acceleration.x * 0.6f; 

car_stop = false;

hold_right = false;
hold_left = false;
// A touch on the right half means accelerate and one on the left means reverse; when both are
// held, the left touch wins.
foreach(Touch touch in Input.touches){
	if(touch.position.x > Screen.width/2 ){
		hold_right = true;
	} else {
		hold_left = true;
	};
}


if(hold_right == true){
	if(hold_left ==true){
		car_move = Mathf.Lerp(car_move,-1,Time.deltaTime * 22);
	} else {
		car_move = Mathf.Lerp(car_move,1,Time.deltaTime * 22);
	}
} else {
	if(hold_left ==true){
		car_move = Mathf.Lerp(car_move,-1,Time.deltaTime * 22);
	} else {
	// With no touch the throttle eases back to 0 at rate 3, more slowly than it moves toward ±1 at
	// rate 22.
	car_move = Mathf.Lerp(car_move,0,Time.deltaTime * 3);
	}
}

// Gives car_speed a sign, positive when the velocity points along the car's nose, so wheels and
// torque can tell reverse from forward.
if(Vector3.Dot(transform.forward, rigidbody.velocity) > 0){
	car_speed = Mathf.Lerp(car_speed,rigidbody.velocity.magnitude,Time.deltaTime*5);
} else {
	car_speed = Mathf.Lerp(car_speed,-rigidbody.velocity.magnitude,Time.deltaTime*5);
}

// Clears any roll on the steering pivots before the wheels spin and the steer angle is set.
wheel_fl_rot.transform.localEulerAngles = new Vector3 (wheel_fl_rot.transform.localEulerAngles.x , wheel_fl_rot.transform.localEulerAngles.y , 0);
wheel_fr_rot.transform.localEulerAngles = new Vector3 (wheel_fr_rot.transform.localEulerAngles.x , wheel_fr_rot.transform.localEulerAngles.y , 0);

if(car_speed > 0){

	if(car_stop == false){
	wheel_fl.transform.Rotate( Vector3.right * Time.deltaTime * 10* car_wheel_speed_multi * (car_speed),Space.Self);
	wheel_fr.transform.Rotate( Vector3.right * Time.deltaTime * 10* car_wheel_speed_multi * (car_speed),Space.Self);
		wheel_bl.transform.Rotate( Vector3.right * Time.deltaTime * 10* car_wheel_speed_multi * (car_speed),Space.Self);
	wheel_br.transform.Rotate( Vector3.right * Time.deltaTime * 10* car_wheel_speed_multi* (car_speed),Space.Self);
	}

} else {

	// A negative car_speed spins the visible wheels backward; the spin scales with
	// car_wheel_speed_multi.
	wheel_fl.transform.Rotate( Vector3.right * Time.deltaTime * 10* car_wheel_speed_multi* (car_speed),Space.Self);
	wheel_fr.transform.Rotate( Vector3.right * Time.deltaTime * 10* car_wheel_speed_multi* (car_speed),Space.Self);
	wheel_bl.transform.Rotate( Vector3.right * Time.deltaTime * 10* car_wheel_speed_multi* (car_speed),Space.Self);
	wheel_br.transform.Rotate( Vector3.right * Time.deltaTime * 10* car_wheel_speed_multi* (car_speed),Space.Self);
}
wheel_fl_rot.transform.localEulerAngles = new Vector3 (wheel_fl_rot.transform.localEulerAngles.x , wheel_fl_rot.transform.localEulerAngles.y , 0);
wheel_fr_rot.transform.localEulerAngles = new Vector3 (wheel_fr_rot.transform.localEulerAngles.x , wheel_fr_rot.transform.localEulerAngles.y , 0);
wheel_fl_rot.transform.localEulerAngles = new Vector3 (wheel_fl_rot.transform.localEulerAngles.x , 30 * car_dir , wheel_fl_rot.transform.localEulerAngles.z);
wheel_fr_rot.transform.localEulerAngles = new Vector3 (wheel_fr_rot.transform.localEulerAngles.x , 30 * car_dir , wheel_fr_rot.transform.localEulerAngles.z);
	// car_stop is set to false earlier in every Update, so this braking branch never runs.
	if(car_stop == true){
		car_move = Mathf.Lerp(car_move,-1,Time.deltaTime * stop_value);
		
		wheel_collider_fl.brakeTorque = 60;
		wheel_collider_fr.brakeTorque = 60;
		wheel_collider_bl.brakeTorque = 60;
		wheel_collider_br.brakeTorque = 60;
		
		WheelFrictionCurve friction = wheel_collider_fl.sidewaysFriction;
		friction.stiffness = 0.005f;
		wheel_collider_fl.sidewaysFriction = friction;
		friction = wheel_collider_fr.sidewaysFriction;
		friction.stiffness = 0.005f;
		wheel_collider_fr.sidewaysFriction = friction;
		friction = wheel_collider_bl.sidewaysFriction;
		friction.stiffness = 0.005f;
		wheel_collider_bl.sidewaysFriction = friction;
		friction = wheel_collider_br.sidewaysFriction;
		friction.stiffness = 0.005f;
		wheel_collider_br.sidewaysFriction = friction;
	
		if(car_speed > 0){
			shift_level = 1;
		} else {
			shift_level = 0;
		}
		
	} else {
		
		
		// Brake torque from OnCollisionStay decays toward 0 here, so braking on a "low" surface
		// fades once contact ends.
		wheel_collider_fl.brakeTorque = Mathf.Lerp(wheel_collider_fl.brakeTorque, 0,Time.deltaTime * 2);
		wheel_collider_fr.brakeTorque = Mathf.Lerp(wheel_collider_fr.brakeTorque, 0,Time.deltaTime *2);
		wheel_collider_bl.brakeTorque = Mathf.Lerp(wheel_collider_bl.brakeTorque, 0,Time.deltaTime *2);
		wheel_collider_br.brakeTorque = Mathf.Lerp(wheel_collider_br.brakeTorque, 0,Time.deltaTime *2);
		
	WheelFrictionCurve friction = wheel_collider_fl.sidewaysFriction;
	// Stiffness eases back to the configured value rather than jumping to it.
	friction.stiffness = Mathf.Lerp(wheel_collider_fl.sidewaysFriction.stiffness,stiffness,Time.deltaTime);
	wheel_collider_fl.sidewaysFriction = friction;
	friction = wheel_collider_fr.sidewaysFriction;
	friction.stiffness = Mathf.Lerp(wheel_collider_fr.sidewaysFriction.stiffness,stiffness,Time.deltaTime);
	wheel_collider_fr.sidewaysFriction = friction;
	friction = wheel_collider_bl.sidewaysFriction;
	friction.stiffness = Mathf.Lerp(wheel_collider_bl.sidewaysFriction.stiffness,stiffness,Time.deltaTime);
	wheel_collider_bl.sidewaysFriction = friction;
	friction = wheel_collider_br.sidewaysFriction;
	friction.stiffness = Mathf.Lerp(wheel_collider_br.sidewaysFriction.stiffness,stiffness,Time.deltaTime);
	wheel_collider_br.sidewaysFriction = friction;
		
		shift_level = 1;
	}
	
	// Converts m/s to km/h, then divides by 1.3: car_speed 13 gives 46.8 km/h, shown as 36.
	cur_speed = car_speed * 3600/1000/1.3f;
	if(cur_speed < max_speed){
		// Only the front-left torque is interpolated; the other three wheels copy it, so all four
		// stay equal.
		wheel_collider_fl.motorTorque = Mathf.Lerp(wheel_collider_fl.motorTorque,engine_torque * car_move,Time.deltaTime);
	
	wheel_collider_fr.motorTorque = wheel_collider_fl.motorTorque;
	wheel_collider_bl.motorTorque = wheel_collider_fl.motorTorque;
	wheel_collider_br.motorTorque = wheel_collider_fl.motorTorque;
	
	} else {
		// At or above max_speed the drive drops to a small random torque of 0 to 10, which holds
		// the speed near the cap.
		wheel_collider_fl.motorTorque =  Random.value * 10;
	
		wheel_collider_fr.motorTorque = wheel_collider_fl.motorTorque;
		wheel_collider_bl.motorTorque = wheel_collider_fl.motorTorque;
		wheel_collider_br.motorTorque = wheel_collider_fl.motorTorque;
	}
	 
	
	// The colliders steer at half the visible wheels' angle (15 against 30 per unit of car_dir).
	wheel_collider_fl.transform.localEulerAngles = new Vector3 (wheel_collider_fl.transform.localEulerAngles.x , 15 * car_dir , wheel_collider_fl.transform.localEulerAngles.z);
	wheel_collider_fr.transform.localEulerAngles = new Vector3 (wheel_collider_fr.transform.localEulerAngles.x , 15 * car_dir , wheel_collider_fr.transform.localEulerAngles.z);

// Pitch follows absolute speed: 80 km/h gives 0.5, 0 gives the 0.3 floor, and 320 gives 2, which
// is capped at 1.7.
sound_volume = Mathf.Clamp(Mathf.Abs(cur_speed/160),0.3f,1.7f);

audio.pitch = Mathf.Lerp(audio.pitch,sound_volume,Time.deltaTime *2);

if(car_smork){
	car_smork.particleEmitter.maxEmission = Mathf.Lerp(car_smork.particleEmitter.maxEmission,0,Time.deltaTime * 5);
	car_smork.particleEmitter.minEmission = Mathf.Lerp(car_smork.particleEmitter.minEmission,0,Time.deltaTime * 5);
}

// While the countdown is nonzero, the car is pinned in place with straight colliders, and
// race_time only runs after the countdown and before finishing.
race_start_count	= ingame_sys.start_count;
	if(race_start_count == 0){
		if(finish == false){
		race_time += Time.deltaTime;
		}
	} else {
		this.rigidbody.velocity = Vector3.zero;
		wheel_collider_fl.transform.localEulerAngles = new Vector3 (wheel_collider_fl.transform.localEulerAngles.x , 0 , wheel_collider_fl.transform.localEulerAngles.z);
		wheel_collider_fr.transform.localEulerAngles = new Vector3 (wheel_collider_fr.transform.localEulerAngles.x , 0 , wheel_collider_fr.transform.localEulerAngles.z);
	}
	
	
}
	
public void LateUpdate(){

// Eases toward a value that grows with speed: at 60 fps and car_speed 30 the target is about
// 0.0167*120*0.7 ≈ 1.4.
car_rot_lerp = Mathf.Lerp(car_rot_lerp ,Time.deltaTime * 120 * (0.2f + Mathf.Abs(car_speed/60)),Time.deltaTime*3);
	
}



public void GetSteer (){
	findobj = 999;
	for (int i = 0; i < path.Length; i++) {
		
		// Only the current waypoint and the next two are tested, unless the car is on the last
		// one, where only waypoint 0 is tested so the lap wraps.
		if (i >= currentPathObj && i < currentPathObj + 3 && currentPathObj != path.Length -1) {
			
            if (Vector3.Distance(path[i].position, transform.position) < distFromPath) {
                currentPathObj = i;
				findobj = 0;
                break;
			}
		} else if (currentPathObj == path.Length -1) {
            if (Vector3.Distance(path[0].position, transform.position) < distFromPath) {
                currentPathObj = 0;
				findobj = 0;
                break;
			}
		}
	}
	if(currentPathObj != 0){
	if(findobj == 999){
		road_last = 99999;
	} else {
	// With 3 laps, on lap 1 at waypoint 5 this is every_path_length[5] + 2*path_length + the
	// distance to waypoint 5.
	road_last = path_com.every_path_length[currentPathObj] + (3-real_lap) * path_com.path_length + Vector3.Distance(this.transform.position,this.path[currentPathObj].position);
	}
	} else {
		// At waypoint 0, once path_active exceeds 10, one lap fewer is counted.
		if(path_active > 10){
			road_last =  path_com.every_path_length[currentPathObj] + (2-real_lap) * path_com.path_length + Vector3.Distance(this.transform.position,this.path[currentPathObj].position);
		} else {
			road_last =  path_com.every_path_length[currentPathObj] + (3-real_lap) * path_com.path_length + Vector3.Distance(this.transform.position,this.path[currentPathObj].position);
		}
	}
	
	
}

/// <summary>
/// Runs every 0.3 s; a tilt of more than about 84 degrees from upright counts toward recovery.
/// </summary>
public void check_flip(){

	if(Vector3.Dot(transform.up,Vector3.up) < 0.1f){
		fliptime ++;
		// After more than 10 counted checks, which need not be consecutive, the car is lifted 1
		// unit and its heading levelled.
		if(fliptime > 10){
		fliptime = 0;
		transform.position += Vector3.up;
		transform.forward = new Vector3 (transform.forward.x , 0 , transform.forward.z);
		}
	}

}

public void FixedUpdate(){
	// A constant extra downward force is added on every physics step, beyond gravity.
	rigidbody.AddForce(0,-12000,0);
}
	
	
public void OnCollisionEnter (Collision collision){
if (collision.contacts.Length > 0){
	
if (collision.contacts[0].thisCollider == car_collider) {
	// A random crash clip plays only when the car's own body collider is hit, at a volume equal to
	// the engine pitch clamped to 1.
	car_collider.audio.PlayOneShot(crash_sound[Random.Range(0,crash_sound.Length)],Mathf.Clamp(audio.pitch,0,1));
			
	}

}
}

public void OnCollisionStay(Collision collisionInfo) {
	if(collisionInfo.collider.tag == "low" && enabled == true){
		// Brake torque is 12 + engine_torque/6, so 600 torque gives 112; smoke scales with
		// absolute speed.
		wheel_collider_fl.brakeTorque = 12+ engine_torque/6;
		wheel_collider_fr.brakeTorque = 12+ engine_torque/6;
		wheel_collider_bl.brakeTorque = 12+ engine_torque/6;
		wheel_collider_br.brakeTorque = 12+ engine_torque/6;
		car_smork.particleEmitter.maxEmission =  Mathf.Abs(car_speed) * 2;
		car_smork.particleEmitter.minEmission =  Mathf.Abs(car_speed) * 1.2f;
	}
}



public void OnTriggerEnter(Collider other){
	if(enabled == true){

	if(other.gameObject == path_com.start_cube) {
		// A lap counts only when crossing the start cube moving along its forward direction.
		if(Vector3.Dot(rigidbody.velocity.normalized, path_com.start_cube.transform.forward) > 0.01f){
		if(finish == false){
		cur_lap++;
		}
		}
		// Reaching 4 ends the 3-lap race; clamping back to 3 while finish blocks further
		// increments means finish_race starts once.
		if(cur_lap == 4){
			if(finish == false){
			cur_lap = 3;
			}
				StartCoroutine(finish_race(race_time));
		}
		if(cur_lap > real_lap){
			real_lap = cur_lap;
		}
	}
	}
	
}

public void OnTriggerExit(Collider other){
		if(enabled == true){
		
	if(other.gameObject == path_com.start_cube) {
		// Leaving the start cube backward undoes a lap, so reversing over the line and driving
		// forward again does not gain one.
		if(Vector3.Dot(rigidbody.velocity.normalized, path_com.start_cube.transform.forward) <= 0 && finish == false){
		cur_lap--;
		if(cur_lap < 0){
			cur_lap = 0;
		}
		}
		
	}
	}
	
}

public IEnumerator finish_race (float time_in){
	finish = true;
	// game_pos is shared by all cars, so each finisher takes the next placing.
	ingame_sys.game_pos ++;
	final_pos = ingame_sys.game_pos;
	StartCoroutine(ingame_sys.racing_end());
	 yield return new WaitForSeconds(0.1f);
	ai_contrl a =    gameObject.GetComponent("ai_contrl") as ai_contrl;
	a.enabled = true;
	a.currentPathObj = 1;
	// Disabling this script stops Update and the lap triggers, leaving ai_contrl to drive with
	// stiffer tyres.
	enabled = false;
	WheelFrictionCurve friction = wheel_collider_fl.sidewaysFriction;
	friction.stiffness = 0.015f;
	wheel_collider_fl.sidewaysFriction = friction;
	friction = wheel_collider_fr.sidewaysFriction;
	friction.stiffness = 0.015f;
	wheel_collider_fr.sidewaysFriction = friction;
	friction = wheel_collider_bl.sidewaysFriction;
	friction.stiffness = 0.015f;
	wheel_collider_bl.sidewaysFriction = friction;
	friction = wheel_collider_br.sidewaysFriction;
	friction.stiffness = 0.015f;
	wheel_collider_br.sidewaysFriction = friction;
	print("finished at " + time_in + "   pos : " + final_pos);
}




public void Main (){
InvokeRepeating("check_flip" ,0,0.3f);
}
}
