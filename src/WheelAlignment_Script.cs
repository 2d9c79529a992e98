/*
 * Each Update snaps the visible wheel onto the ground under its WheelCollider. It then reads the
 * collider's sideways slip to switch a skid trail on or off and to start, retime, repitch or stop
 * the attached audio.
 */
using System;
using UnityEngine;
[Serializable]
public class WheelAlignment_Script : MonoBehaviour
	{
		public WheelCollider CorrespondingCollider;
public GameObject SlipPrefab;
public float in_drift;
public MeleeWeaponTrail meleeWeaponTrail;
public WheelHit CorrespondingGroundHit;
		private float RotationValue;
public float next_stop_sound_time;
public float sound_value;
		
		public  WheelAlignment_Script (){
}

		
		public virtual void  Start (){
if (audio) {
		audio.volume = 0.4f;
	
}
}

		
		public virtual void  Update (){
var wheelHitInfo = new RaycastHit();
var lp = CorrespondingCollider.transform.TransformPoint(CorrespondingCollider.center);
// The ray runs from the collider centre down its up axis for suspension plus radius. A hit puts
// the wheel centre one radius above the contact; a miss hangs it at full suspension travel.
if (Physics.Raycast(lp, -CorrespondingCollider.transform.up, out wheelHitInfo, CorrespondingCollider.suspensionDistance + CorrespondingCollider.radius)) {
transform.position = wheelHitInfo.point + CorrespondingCollider.transform.up * CorrespondingCollider.radius + new Vector3(0, 0, 0);
} else {
transform.position = lp - CorrespondingCollider.transform.up * CorrespondingCollider.suspensionDistance + new Vector3(0, 0, 0);
}
CorrespondingCollider.GetGroundHit(out CorrespondingGroundHit);
in_drift = CorrespondingGroundHit.sidewaysSlip;
if (Mathf.Abs(CorrespondingGroundHit.sidewaysSlip) > 16 && CorrespondingCollider.isGrounded) {
meleeWeaponTrail.Emit = true;
		if (audio) {
		if (Mathf.Abs(CorrespondingGroundHit.sidewaysSlip) > sound_value) {
		// The screech replays only once the timer is not positive, then waits 1 to 2 seconds. The
		// timer counts down only while slip exceeds sound_value.
		if (!(next_stop_sound_time > 0)) {
audio.Play();
next_stop_sound_time = UnityEngine.Random.value + 1;
} else {
next_stop_sound_time -= Time.deltaTime;
}
}
// Pitch eases toward (|slip| - 5) * 0.07, clamped to 0.65–1.1, so a slip of 20 aims for 1.05.
audio.pitch = Mathf.Lerp(audio.pitch, Mathf.Clamp((Mathf.Abs(CorrespondingGroundHit.sidewaysSlip) - 5) * 0.07f, 0.65f, 1.1f), Time.deltaTime * 3);
}
} else {
		if (audio) {
		if (audio.isPlaying) {
audio.Stop();
}
}
meleeWeaponTrail.Emit = false;
// Zeroing the timer lets the next drift sound at once.
next_stop_sound_time = 0;
}
}
	}
