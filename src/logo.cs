/*
 * Plays the intro. The title appears under an opaque mask, the mask fades out and back in on a
 * timed schedule, and then the menu scene loads. Start flips bright on that schedule, and Update
 * moves the mask alpha toward 0 or 1 at one unit per second.
 */
using System;
using System.Collections;
using UnityEngine;
[Serializable]
public class logo : MonoBehaviour
	{
		public GameObject mask;
public GameObject title;
public bool bright;
public AudioClip logoaudio;
		
		public virtual IEnumerator Start (){
title.SetActive(false);
var color = mask.renderer.material.color;
color.a = 1;
mask.renderer.material.color = color;
yield return new WaitForSeconds(1);
title.SetActive(true);
AudioSource.PlayClipAtPoint(logoaudio, Vector3.zero);
yield return new WaitForSeconds(1);
bright = true;
// The mask stays clear for 2.5 seconds, and the 2-second wait after this gives it time to fade
// fully back in.
yield return new WaitForSeconds(2.5f);
bright = false;
yield return new WaitForSeconds(2);
title.SetActive(false);
Application.LoadLevel("mainbar");
}

		
		public virtual void  Update (){
if (bright) {
if (mask.renderer.material.color.a > 0) {
var color = mask.renderer.material.color;
color.a -= Time.deltaTime;
mask.renderer.material.color = color;
}
} else {
		if (mask.renderer.material.color.a < 1) {
var color = mask.renderer.material.color;
color.a += Time.deltaTime;
mask.renderer.material.color = color;
}
}
}
	}
