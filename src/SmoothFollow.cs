/*
 * Keeps a camera behind and above a target, easing its yaw and height toward the target's each
 * LateUpdate and pulling back farther as the target speeds up. With no target it just slides
 * sideways.
 */
using System;
using UnityEngine;
[Serializable]
public class SmoothFollow : MonoBehaviour
	{
		public Transform target;
public float distance;
public float final_dis;
public float height;
public float heightDamping;
public float rotationDamping;
public float lerp_dis;
		
		public  SmoothFollow (){
distance = 10f;
height = 5f;
heightDamping = 2f;
rotationDamping = 3f;
}

		
		public virtual void  LateUpdate (){
// With no target the camera drifts along its own right axis at 6 units per second.
if (!target) {
transform.Translate(transform.right * Time.deltaTime * 6, Space.World);
} else {
var wantedRotationAngle = target.eulerAngles.y;
var wantedHeight = target.position.y + height;
var currentRotationAngle = transform.eulerAngles.y;
var currentHeight = transform.position.y;
// The damping values are per-second rates, so at 3 and a 0.02 s frame the yaw closes 6% of the
// gap.
currentRotationAngle = Mathf.LerpAngle(currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);
currentHeight = Mathf.Lerp(currentHeight, wantedHeight, heightDamping * Time.deltaTime);
var currentRotation = Quaternion.Euler(0, currentRotationAngle, 0);
lerp_dis = Vector3.Distance(target.position, transform.position);
// Speed stretches the follow distance: a velocity of 70 adds one unit, so at 140 the default 10
// becomes 12. The target must carry a Rigidbody.
final_dis = distance + target.rigidbody.velocity.magnitude / 70;
transform.position = target.position;
transform.position -= currentRotation * Vector3.forward * final_dis;
var pos = transform.position;
pos.y = currentHeight;
transform.position = pos;
transform.LookAt(target.position + Vector3.up * 2);
}
}
	}
