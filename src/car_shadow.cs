/*
 * Keeps a shadow object pressed to the ground under the car and a minimap marker following the
 * car's x and z. Start detaches the marker and raises it, then after 0.3 s, if ai_contrl is
 * disabled (as car_control's Start leaves it on the player car), recolours, lifts and enlarges it.
 * Update casts a ray downward each frame to place and tilt the shadow.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class car_shadow : MonoBehaviour {
	public GameObject mapmark;
    public GameObject shadow;
    public Vector3 orgin_pos;
	public ai_contrl ai_contrl;

	
	
	// Use this for initialization
	public IEnumerator Start () {
	orgin_pos = shadow.transform.localPosition;
	mapmark.transform.parent = null;
	mapmark.transform.position = new Vector3(mapmark.transform.position.x, 1030, mapmark.transform.position.z);
	// The wait lets other Start methods, such as the one disabling ai_contrl, run first.
	yield return new WaitForSeconds(0.3f);
	
	if(ai_contrl.enabled == false){
	mapmark.renderer.material.color = new Color(0,1,0.8f,1);
	mapmark.transform.position = new Vector3(mapmark.transform.position.x, 1050, mapmark.transform.position.z);
	mapmark.transform.localScale = mapmark.transform.localScale + (new Vector3 (20,1,20));
	}
}
	
	// Update is called once per frame
	public void Update () {
		RaycastHit raycastHit;
		// The ray starts 0.1 above the car and reaches 30 down; on a miss the shadow is hidden 100
		// below the car.
		if (Physics.Raycast( transform.position + new Vector3(0,0.1f,0), -Vector3.up, out raycastHit, 30)) {
		shadow.transform.localPosition = orgin_pos;
            shadow.transform.position -= new Vector3(0, raycastHit.distance -0.1f, 0);
			shadow.transform.up = raycastHit.normal;
		    // After matching the ground normal, the shadow is turned to the car's heading.
		    shadow.transform.Rotate(Vector3.up, transform.eulerAngles.y, Space.Self);
		}else{
			 shadow.transform.position = transform.position -new Vector3(0, 100, 0);
		}
		mapmark.transform.position = new Vector3(transform.position.x, mapmark.transform.position.y, mapmark.transform.position.z);
		mapmark.transform.position = new Vector3(mapmark.transform.position.x, mapmark.transform.position.y, transform.position.z);
	}
	
	public void Main (){
	}
}
