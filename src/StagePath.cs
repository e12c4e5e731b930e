/*
 * Keeps an ordered list of scene objects, registers itself with SpawnerManager.instance after its
 * first frame ends, and returns their world positions in list order.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StagePath : MonoBehaviour {

	public List<GameObject> path = new List<GameObject>();
	
	IEnumerator Start() {
		yield return new WaitForEndOfFrame();
		SpawnerManager.instance.AddToStagePaths(this);
	}
	
	public List<Vector3> getPathNodes() {
		List<Vector3> nodes = new List<Vector3>();
		
		for(int i = 0; i < path.Count; i ++) {
			nodes.Add(path[i].transform.position);
		}
	
		return nodes;
	}
}
