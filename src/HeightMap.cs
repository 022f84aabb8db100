/*
 * Samples ground heights by raycasting down over a rectangular area centred on this object,
 * storing them in a flat grid, then answers height queries by snapping a point to a grid sample.
 * Calculate must run first, because GetHeight reads the heights, offset, cols and rows that it
 * fills.
 */
using UnityEngine;
public class HeightMap : MonoBehaviour
{
	private const string TAG = "HeightMap";
	private const float HEIGHT = 100f;
	private const float DISTANCE = 200f;
	public Vector2 area;
	public LayerMask layerMask;

	[HideInInspector]
	public float[] heights;

	[HideInInspector]
	public int cols;

	[HideInInspector]
	public int rows;

	[HideInInspector]
	public Vector3 offset;

	public float step = 1f;

	public float height = HEIGHT;

	public float distance = DISTANCE;

	public static HeightMap Find()
	{
		GameObject taggedObject = GameObject.FindWithTag(TAG);
		return taggedObject != null ? taggedObject.GetComponent<HeightMap>() : null;
	}

	[ContextMenu("Calculate")]
	public void Calculate()
	{
		// One extra sample covers the far edge, e.g. area.x 10 with step 1 gives 11 columns.
		cols = (int)(area.x / step) + 1;
		rows = (int)(area.y / step) + 1;
		heights = new float[cols * rows];
		offset = transform.position - new Vector3(area.x / 2f, 0f, area.y / 2f);
		for (int i = 0; i < cols; i++)
		{
			for (int j = 0; j < rows; j++)
			{
				Vector3 samplePoint = offset + new Vector3(step * i, 0f, step * j);
				// Column-major layout that GetHeight must index the same way.
				int index = i * rows + j;
				if (Physics.Raycast(samplePoint + Vector3.up * height, Vector3.down, out RaycastHit hitInfo, distance, layerMask))
				{
					heights[index] = hitInfo.point.y;
				}
				else
				{
					// Misses fall back to this object's own height.
					heights[index] = transform.position.y;
				}
			}
		}
	}

	public float GetHeight(Vector3 point)
	{
		point -= offset;
		// Indices are clamped into the grid, so points outside the area read an edge sample
		// instead of throwing.
		int x = Mathf.Clamp(Utils.RoundToInt(point.x / step), 0, cols - 1);
		int z = Mathf.Clamp(Utils.RoundToInt(point.z / step), 0, rows - 1);
		return heights[x * rows + z];
	}

	private void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireCube(transform.position, new Vector3(area.x, 0f, area.y));
		if (heights != null)
		{
			Gizmos.color = Color.green;
			for (int i = 0; i < cols; i++)
			{
				for (int j = 0; j < rows; j++)
				{
					Vector3 samplePoint = offset + new Vector3(step * i, 0f, step * j);
					samplePoint.y = GetHeight(samplePoint);
					Gizmos.DrawCube(samplePoint, Vector3.one * 0.2f);
				}
			}
		}
	}
}
