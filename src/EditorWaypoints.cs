/*
 * Draws editor gizmos that join each descendant Transform's position to the previous one in
 * hierarchy order, with a wire sphere at every point after the first.
 */
using UnityEngine;
using System.Collections.Generic;
 
public class EditorWaypoints : MonoBehaviour {


	private Transform[] theArray;
	
	public Color color = Color.white;
	List<Transform> waypoints = new List<Transform>();
	
	void OnDrawGizmos(){
		Gizmos.color = color;


		theArray = GetComponentsInChildren<Transform>();
		
		waypoints.Clear();


		foreach(Transform waypoint in theArray){
			// Skips the parent itself, because GetComponentsInChildren includes it.
			if(waypoint != transform){
				waypoints.Add(waypoint);
			}
		}

		
		for (int i =0; i< waypoints.Count; i++ ){
			
			Vector3 position = waypoints[i].position;
			
			if(i > 0){
				
				Vector3 previous = waypoints[i - 1].position;
				
				Gizmos.DrawLine(previous, position);
				Gizmos.DrawWireSphere(position, 0.3f);
			}
		}
	}
}
