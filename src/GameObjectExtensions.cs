/*
 * Sets one layer on a game object and, through recursion, every descendant.
 */
using UnityEngine;

public static class GameObjectExtensions
{
	public static void SetLayerRecursively(this GameObject gameObject, int layer)
	{
		gameObject.layer = layer;
		// Enumerating a Transform yields only direct children; recursion reaches deeper ones.
		foreach (Transform child in gameObject.transform)
		{
			child.gameObject.SetLayerRecursively(layer);
		}
	}
}
