/*
 * Shows a loading bar with one of three materials, each picked about a third of the time, placed
 * at a random height of +2.5 or -2.5. After one second it loads the scene named in the static
 * levelname, which callers set before loading this scene.
 */
using System;
using System.Collections;
using UnityEngine;
[Serializable]
public class loading : MonoBehaviour
	{
		[NonSerialized]
		public static string levelname;
public GameObject bar;
public Material[] loading_mt;
		
		public virtual IEnumerator Start (){
var mt = UnityEngine.Random.value;
if (mt < 0.33f) {
bar.renderer.material = loading_mt[0];
} else {
		if (mt < 0.67f) {
bar.renderer.material = loading_mt[1];
} else {
bar.renderer.material = loading_mt[2];
}
}
if (UnityEngine.Random.value > 0.5f) {
var pos = bar.transform.localPosition;
pos.y = 2.5f;
bar.transform.localPosition = pos;
} else {
var pos = bar.transform.localPosition;
pos.y = -2.5f;
bar.transform.localPosition = pos;
}
yield return new WaitForSeconds(1);
Application.LoadLevel(levelname);
}
	}
