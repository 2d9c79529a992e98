/*
 * Holds a closed loop of waypoints, measures its length at Start and draws it in the editor.
 */
using System;
using UnityEngine;
[Serializable]
public class path : MonoBehaviour
	{
		public Transform[] waypoints;
public Color rayColor = Color.white;
public GameObject start_cube;
public float path_length;
public float[] every_path_length;
		
		public virtual void  Start (){
path_length = 0;
every_path_length = new float[waypoints.Length];
var i = 0;
while (i < waypoints.Length) {
if (i < waypoints.Length - 1) {
// The last waypoint links back to the first, so the total includes the closing segment.
path_length += Vector3.Distance(waypoints[i + 1].position, waypoints[i].position);
} else {
path_length += Vector3.Distance(waypoints[i].position, waypoints[0].position);
}
i++;
}
var j = 0;
// every_path_length[j] is the distance left from waypoint j to the end of the loop. Segments of 4
// and 3 plus a closing 5 give a total of 12 and values 12, 8, 5.
while (j < waypoints.Length) {
if (j != 0) {
if (j != waypoints.Length) {
every_path_length[j] = (every_path_length[j - 1] - Vector3.Distance(waypoints[j].position, waypoints[j - 1].position));
} else {
every_path_length[j] = (every_path_length[j - 1] - Vector3.Distance(waypoints[j].position, waypoints[j - 1].position));
}
} else {
every_path_length[j] = path_length;
}
j++;
}
}

		
		public virtual void  OnDrawGizmos (){
Gizmos.color = rayColor;
var i = 0;
// Lines join consecutive waypoints, and spheres mark every waypoint but the first; the closing
// segment is not drawn.
while (i < waypoints.Length) {
var p1 = waypoints[i].position;
if (i > 0) {
var p2 = waypoints[i - 1].position;
Gizmos.DrawLine(p2, p1);
Gizmos.DrawWireSphere(p1, 0.3f);
}
i++;
}
}
	}
