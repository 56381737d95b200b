using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The line that shows the hero's planned walk: one vertex at the hero's tile and one at each tile
/// of the path, in pathColor and lineWidth, with endMarker (if any) on the last tile. As the hero
/// walks, the walked part is dropped; when the hero has arrived the rest fades out over fadeTime.
/// Nothing is drawn by this engine stand-in: vertices holds the line.
/// </summary>
public class PathRenderer : MonoBehaviour
{
	public Color pathColor = Color.white;
	public float lineWidth = 6f;
	public float fadeTime = 0.3f;
	public GameObject endMarker;

	[HideInInspector]
	public List<CustomLineVertex> vertices = new List<CustomLineVertex>();

	private MapRenderer mapRenderer;
	private List<MapCoordinate> coordinates = new List<MapCoordinate>();

	/// <summary>
	/// Called once the map exists: finds the map renderer and starts with no path.
	/// </summary>
	public void Init()
	{
		mapRenderer = GameObject.FindGameObjectWithTag("Map").GetComponent<MapRenderer>();
		DeactivatePath();
	}

	/// <summary>
	/// Shows the path from start through every coordinate of path.
	/// </summary>
	public void SetPath(List<MapCoordinate> path, MapCoordinate start)
	{
		DeactivatePath();
		if(path.Count == 0)
		{
			return;
		}

		coordinates.Add(start);
		coordinates.AddRange(path);
		foreach(MapCoordinate coord in coordinates)
		{
			CustomLineVertex vertex = new CustomLineVertex();
			vertex.position = mapRenderer.ConvertToRealPosition(coord);
			vertex.color = pathColor;
			vertex.width = lineWidth;
			vertices.Add(vertex);
		}

		if(endMarker != null)
		{
			endMarker.transform.position = vertices[vertices.Count - 1].position;
			endMarker.SetActive(true);
		}
	}

	public void DeactivatePath()
	{
		StopAllCoroutines();
		vertices.Clear();
		coordinates.Clear();
		if(endMarker != null)
		{
			endMarker.SetActive(false);
		}
	}

	/// <summary>
	/// The hero stands at location (world position position): the line now starts there. At the
	/// end of the path the line fades out.
	/// </summary>
	public void FadePath(MapCoordinate location, Vector3 position)
	{
		int index = coordinates.IndexOf(location);
		if(index < 0)
		{
			return;
		}

		coordinates.RemoveRange(0, index);
		vertices.RemoveRange(0, index);
		vertices[0].position = position;

		if(coordinates.Count == 1)
		{
			StartCoroutine(FadeOut());
		}
	}

	private IEnumerator FadeOut()
	{
		float t = 0f;
		while(t < 1f)
		{
			t += Time.deltaTime / fadeTime;
			foreach(CustomLineVertex vertex in vertices)
			{
				vertex.color = new Color(pathColor.r, pathColor.g, pathColor.b, pathColor.a * Mathf.Clamp01(1f - t));
			}
			yield return null;
		}
		DeactivatePath();
	}
}
