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

	public float height = 100f;

	public float distance = 200f;

	public static HeightMap Find()
	{
		GameObject gameObject = GameObject.FindWithTag(TAG);
		return (!(gameObject != null)) ? null : gameObject.GetComponent<HeightMap>();
	}

	[ContextMenu("Calculate")]
	public void Calculate()
	{
		// The +1 samples both edges: area.x 10 with step 1 gives 11 columns, at 0 through 10.
		cols = (int)(area.x / step) + 1;
		rows = (int)(area.y / step) + 1;
		heights = new float[cols * rows];
		offset = base.transform.position - new Vector3(area.x / 2f, 0f, area.y / 2f);
		for (int i = 0; i < cols; i++)
		{
			for (int j = 0; j < rows; j++)
			{
				Vector3 a = offset + new Vector3(step * (float)i, 0f, step * (float)j);
				// Column-major layout, so GetHeight must index the same way, as x * rows + z.
				int num = i * rows + j;
				RaycastHit hitInfo;
				if (Physics.Raycast(a + Vector3.up * height, Vector3.down, out hitInfo, distance, layerMask))
				{
					heights[num] = hitInfo.point.y;
				}
				else
				{
					// A miss falls back to this object's own height rather than leaving zero.
					heights[num] = base.transform.position.y;
				}
			}
		}
	}

	public float GetHeight(Vector3 point)
	{
		point -= offset;
		// Clamping makes points outside the area return the nearest edge sample.
		int x = Mathf.Clamp(Utils.RoundToInt(point.x / step), 0, cols - 1);
		int z = Mathf.Clamp(Utils.RoundToInt(point.z / step), 0, rows - 1);
		return heights[x * rows + z];
	}

	private void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireCube(base.transform.position, new Vector3(area.x, 0f, area.y));
		if (heights != null)
		{
			Gizmos.color = Color.green;
			for (int i = 0; i < cols; i++)
			{
				for (int j = 0; j < rows; j++)
				{
					Vector3 vector = offset + new Vector3(step * (float)i, 0f, step * (float)j);
					vector.y = GetHeight(vector);
					Gizmos.DrawCube(vector, Vector3.one * 0.2f);
				}
			}
		}
	}
}
