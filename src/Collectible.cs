using UnityEngine;

/// <summary>
/// A board pickup. Whoever moves onto it takes it off the board; a girl scores a pickle.
/// </summary>
public class Collectible : MonoBehaviour
{
	public void Collect(Actor actor)
	{
		GameGridObject gridObject = GetComponent<GameGridObject>();
		if (gridObject != null && gridObject.gameGrid != null)
		{
			gridObject.gameGrid.RemoveFromGrid(gridObject);
		}
		if (actor is PPGirl && ScoreCounter.instance != null)
		{
			ScoreCounter.instance.AddPickles(1);
		}
		Destroy(gameObject);
	}
}
