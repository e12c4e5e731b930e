using UnityEngine;

/// <summary>
/// Sits on a child of a GameGridObject and keeps it drawn in row order: its local z follows the
/// object's row, so objects on lower rows (larger y) draw in front.
/// </summary>
public class GameGridObjectSorter : MonoBehaviour
{
	private const float Z_PER_ROW = 0.01f;

	private GameGridObject _gridObject;

	private void Awake()
	{
		for (Transform t = transform.parent; t != null && _gridObject == null; t = t.parent)
		{
			_gridObject = t.GetComponent<GameGridObject>();
		}
		if (_gridObject != null)
		{
			_gridObject.GridPositionChanged += HandleGridPositionChanged;
			HandleGridPositionChanged(_gridObject);
		}
	}

	private void OnDestroy()
	{
		if (_gridObject != null)
		{
			_gridObject.GridPositionChanged -= HandleGridPositionChanged;
		}
	}

	private void HandleGridPositionChanged(GameGridObject gridObject)
	{
		Vector3 pos = transform.localPosition;
		pos.z = -gridObject.gridPosition.y * Z_PER_ROW;
		transform.localPosition = pos;
	}
}
