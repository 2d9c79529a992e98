/*
 * Attaches the camera to a car: Start and setup_car both enable the linked car_control and point
 * this object's SmoothFollow at its transform; CarSpawner calls setup_car after spawning the
 * player.
 */
using UnityEngine;



[System.Serializable]
public class cam_control : MonoBehaviour {
	public car_control car_control;
	public GameObject mask;
	
	
	public virtual void  Start (){
		
	// When car_control is null nothing happens; otherwise a SmoothFollow component must be on this
	// object.
	if (car_control){
	car_control.enabled = true;
	SmoothFollow sfollow = null;
	sfollow = (SmoothFollow)this.gameObject.GetComponent("SmoothFollow");
	sfollow.target = car_control.transform;
	}
		
	}
	
	public virtual void  setup_car (){
		
	if (car_control){
	car_control.enabled = true;
	SmoothFollow sfollow = null;
	sfollow = (SmoothFollow)this.gameObject.GetComponent("SmoothFollow");
	sfollow.target = car_control.transform;
	}
	}
	
	
	public virtual void  Main (){
		
	}
}
