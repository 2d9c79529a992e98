/*
 * Drives an AI car around the waypoints of the object tagged "path". Each frame after the
 * countdown reaches zero, GetSteer aims the front wheels at the current waypoint and advances it
 * when close, and Move drives or brakes the rear wheels around topSpeed while updating sound,
 * wheel meshes and smoke. Start borrows the wheel colliders from the linked car_control and
 * schedules check_flip every 0.3 s, which rights a tipped car and, through check_stop, respawns a
 * stalled one at its waypoint. Laps are counted on entering start_cube, and reaching lap 4 calls
 * finish_race, which bumps the shared ingame_sys.game_pos once.
 */
using UnityEngine;



[System.Serializable]
public class markSection{
	public Vector3 pos;
	public Vector3 normal;
	public Vector4 tangent;
	public Vector3 posl;
	public Vector3 posr;

	public float intensity;
	public int lastIndex;
	
	public markSection(){
		pos = Vector3.zero;
		normal = Vector3.zero;
		tangent = Vector4.zero;
		posl = Vector3.zero;
		posr = Vector3.zero;
	}
};



[System.Serializable]
[AddComponentMenu("CarPhys/AIScripts/AICarScript")]
public class ai_contrl : MonoBehaviour {
	public car_control car_control;
	
	public float maxTorque = 50f;
	public float topSpeed = 150f;
	public float road_last;
	
	
	public int real_lap;
	public int cur_lap;
	public float race_time;
	public int race_start_count = 3;
	public bool finish;
	
	public GameObject path_obj;
	public path path_com;
	public Transform[] path;
	public Transform pathGroup;
	public float maxSteer = 15f;
	
	public WheelCollider wheelFL;
	public WheelCollider wheelFR;
	public WheelCollider wheelRL;
	public WheelCollider wheelRR;
	
	public int currentPathObj = 0;
	public float distFromPath = 20f;
	public float currentSpeed = 0;
	public float decellarationSpeed = 10;
	public Renderer breakingMesh;
	public Material idleBreakLight;
	public Material activeBreakLight;
	
	public bool isBreaking;
	public bool inSector;
	
	public float newSteer;
	public float fliptime;
	
	public virtual void  Start (){
		Main();
		
		// real_lap starts at 1 and is only ever raised, to the highest cur_lap reached.
		real_lap = 1;
		// Vector3 is a struct, so the copy is edited and assigned back to move the center of mass
		// down to local height 0.
		Vector3 cof = rigidbody.centerOfMass;
		cof.y = 0;
		rigidbody.centerOfMass = cof;
		path_obj = GameObject.FindWithTag("path");
		if (path_obj)
		path_com = (path)path_obj.GetComponent("path");
		if (path_com)
		path = path_com.waypoints;
		
		
		// car_control must already be linked when Start runs; the AI drives the same wheel
		// colliders that car_control holds.
		wheelFL = car_control.wheel_collider_fl;
		wheelFR = car_control.wheel_collider_fr;
		wheelRL = car_control.wheel_collider_bl;
		wheelRR = car_control.wheel_collider_br;	
		
		//stop wheels slipping
		float stiff = 0.015f;
		// WheelFrictionCurve is a struct, so for each wheel the curve is copied, its stiffness
		// changed, and the copy assigned back.
		WheelFrictionCurve wfl = wheelFL.sidewaysFriction;
		wfl.stiffness = stiff;
		wheelFL.sidewaysFriction = wfl;
		
		stiff = 0.015f;
		WheelFrictionCurve wfr = wheelFR.sidewaysFriction;
		wfr.stiffness = stiff;
		wheelFR.sidewaysFriction = wfr;
		
		stiff = 0.015f;
		WheelFrictionCurve wrl = wheelRL.sidewaysFriction;
		wrl.stiffness = stiff;
		wheelRL.sidewaysFriction = wrl;
		
		stiff = 0.015f;
		WheelFrictionCurve wrr = wheelRR.sidewaysFriction;
		wrr.stiffness = stiff;
		wheelRR.sidewaysFriction = wrr;
		
		// Random.value lies in [0,1], so the factor runs from 0.6 to 1.1 and the default 20
		// becomes 12–22, making each AI switch waypoints at its own distance.
		distFromPath *= 0.6f + Random.value*0.5f;
	}
	
	
	
	public virtual void  Update (){
		// The countdown is read every frame; while it is nonzero the car's velocity is zeroed to
		// hold it on the grid, and race_time only accumulates once it reaches zero.
		race_start_count = ingame_sys.start_count;
		if ( race_start_count == 0){
		race_time += Time.deltaTime;
		if (path_obj){
			GetSteer();
			Move();
		}
		} else
		rigidbody.velocity = Vector3.zero;
		
		
	}
	
	public virtual void  FixedUpdate (){
		// Adds a constant downward force on every physics step, on top of gravity.
		rigidbody.AddForce(0, - 2700, 0);
	}
	
	public virtual void  GetSteer (){
		
		
		
		// The waypoint is lifted to the car's own height plus 0.1 before going into local space,
		// so localVector.x/magnitude acts as the sideways share of the direction. A waypoint dead
		// ahead gives 0 steer; one directly to the right gives maxSteer*2 = 30 with the default
		// 15.
		Vector3 localVector = transform.InverseTransformPoint(new Vector3(path[currentPathObj].position.x, transform.position.y+0.1f, path[currentPathObj].position.z));
		
		newSteer = maxSteer * (localVector.x / localVector.magnitude) * 2;
	
	
		wheelFL.steerAngle = newSteer;
		wheelFR.steerAngle = newSteer;
		
		// Once within distFromPath the next waypoint is taken, wrapping to 0 after the last one so
		// the route loops.
		if (localVector.magnitude <= distFromPath) {
			currentPathObj++;
			
		if (currentPathObj >= path.Length){
			currentPathObj = 0;
			}
		}
	}
	
	public virtual void  Move (){

		// With wheel radius 0.4 and 500 rpm: 6 × 0.4 × 500 × 60 / 1000 = 72, then rounded.
		currentSpeed = 2*3 * wheelRL.radius * wheelRL.rpm * 60 / 1000;
		
		currentSpeed = Mathf.Round(currentSpeed);
		
	
		// While inSector is true neither branch runs, and the rear wheels keep their last torque
		// and brake values.
		if (currentSpeed <= topSpeed && !inSector){
			wheelRL.motorTorque = maxTorque;
			wheelRR.motorTorque = maxTorque;
			wheelRL.brakeTorque = 0;
			wheelRR.brakeTorque = 0;
		} else if (! inSector ){
			wheelRL.motorTorque = 0;
			wheelRR.motorTorque = 0;
			wheelRL.brakeTorque = decellarationSpeed;
			wheelRR.brakeTorque = decellarationSpeed;
		}
		
		
		// With topSpeed 150, a speed of 60 gives 60/150 × 2.5 = 1.0; the 1.5 cap is reached at 60%
		// of topSpeed. Pitch then eases toward this value.
		car_control.sound_volume = Mathf.Clamp( Mathf.Abs(currentSpeed / topSpeed * 2.5f), -0.1f, 1.5f);
		
		car_control.audio.pitch = Mathf.Lerp(car_control.audio.pitch, car_control.sound_volume, Time.deltaTime*2);
		
		// The wheel meshes spin in proportion to currentSpeed; this is visual only and does not
		// touch the colliders.
		car_control.wheel_fl.transform.Rotate(Vector3.right * Time.deltaTime * 10 * car_control.car_wheel_speed_multi * currentSpeed,Space.Self);
		car_control.wheel_fr.transform.Rotate(Vector3.right * Time.deltaTime * 10 * car_control.car_wheel_speed_multi * currentSpeed,Space.Self);
		car_control.wheel_bl.transform.Rotate(Vector3.right * Time.deltaTime * 10 * car_control.car_wheel_speed_multi * currentSpeed,Space.Self);
		car_control.wheel_br.transform.Rotate(Vector3.right * Time.deltaTime * 10 * car_control.car_wheel_speed_multi * currentSpeed,Space.Self);
		
		
		// Smoke emission decays toward zero each frame. OnCollisionStay resets it to 11/3 while
		// the car touches a "low"-tagged collider, so smoke shows only during such contact.
		car_control.car_smork.particleEmitter.maxEmission = Mathf.Lerp(car_control.car_smork.particleEmitter.maxEmission, 0, Time.deltaTime*5);
		car_control.car_smork.particleEmitter.minEmission = Mathf.Lerp(car_control.car_smork.particleEmitter.minEmission, 0, Time.deltaTime*5);
	}
	
	public virtual void  check_flip (){
		// A dot product below 0.1 means the car is tilted past about 84° or upside down. fliptime
		// counts 0.3 s ticks, so after 11 ticks (about 3.3 s) the car is lifted one unit and its
		// forward is flattened.
		if (Vector3.Dot(transform.up,Vector3.up) < 0.1f)
		if (path_obj){
		fliptime += 1;
		if (fliptime > 10){
		fliptime = 0;
	
		transform.position = transform.position + Vector3.up;
		transform.forward = new Vector3(transform.forward.x, 0 , transform.forward.z);
		}
		}
		// check_stop runs on every tick whether or not the car is tipped, and it shares the
		// fliptime counter.
		check_stop();
	}
	
	
	public virtual void  check_stop (){
		// When the car is under speed 2 during the race for more than 10 ticks, it is moved to its
		// current waypoint plus a random 0–2 units up. The y < -250 test is reached only inside
		// this slow-speed branch.
		if (rigidbody.velocity.magnitude < 2 && race_start_count == 0)
			if (path_obj){
				fliptime += 1;
				if (fliptime > 10 || transform.position.y < -250){
				fliptime = 0;
			
				transform.position = path[currentPathObj].position + (Vector3.up * Random.value) *2 ;
				transform.forward = new Vector3(transform.forward.x, 0 , transform.forward.z);
				}
			}
		
	}
	
	
	
	public virtual void  OnCollisionEnter ( Collision collision  ){
		
		// The crash clip plays only when the first contact's own collider is the car body, with a
		// random clip and a volume taken from this object's audio pitch clamped to 0–1.
		if ( collision.contacts.Length > 0)
			if (collision.contacts[0].thisCollider == car_control.car_collider)
				car_control.car_collider.audio.PlayOneShot(car_control.crash_sound[Random.Range(0,car_control.crash_sound.Length)], Mathf.Clamp(audio.pitch,0,1));
		
	}
	
		public virtual void  OnCollisionStay ( Collision collisionInfo  ){
		if (collisionInfo.collider.tag == "low" && enabled){
			car_control.car_smork.particleEmitter.maxEmission = 11;
			car_control.car_smork.particleEmitter.minEmission = 3;
			}
	}
	
	
	
	public virtual void  OnTriggerEnter ( Collider other  ){
	
		// Crossing along start_cube's forward adds a lap, and crossing against it removes one
		// (floored at 0), so reversing over the line undoes the count.
		if ( enabled  && other.gameObject == path_com.start_cube) 
			{
			if (Vector3.Dot(rigidbody.velocity.normalized, path_com.start_cube.transform.forward) > 0.01f)
				{
				cur_lap += 1;
				} else {
				cur_lap -= 1;
				if ( cur_lap < 0) cur_lap = 0;
				}
			if ( cur_lap == 4 ) finish_race(race_time);
			if ( cur_lap > real_lap ) real_lap = cur_lap;
			}
	
	}
	
	
	
	public virtual void  finish_race ( float time_in  ){
		// The finish flag keeps one car from bumping the static game_pos twice, so game_pos
		// follows the order in which cars finish.
		if (! finish ){
		ingame_sys.game_pos ++ ;
		finish = true;
		print ("ai finished at " + time_in + "    pos:"+ingame_sys.game_pos);
		
		
		
		}
	}
	
	public virtual void  Main (){
		// Called from Start; InvokeRepeating calls check_flip by name, first with no delay and
		// then every 0.3 s.
		InvokeRepeating ("check_flip",0,0.3f); 
	}
}
