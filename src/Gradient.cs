/*
 * Recolours a UI element's mesh so that each vertex gets a colour blended from bottomColor to
 * topColor by its height. The Mesh overload first finds the lowest and highest vertex y, then
 * places each vertex on that span. The class is abstract, so only a subclass can be added as a
 * component.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;

[AddComponentMenu("UI/Effects/Gradient")]
public abstract class Gradient : BaseMeshEffect
{
	[SerializeField]
	private Color32 topColor = Color.white;

	[SerializeField]
	private Color32 bottomColor = Color.black;

	public override void ModifyMesh(Mesh mesh)
	{
		// An inactive effect leaves the mesh colours as they are.
		if (!this.IsActive())
		{
			return;
		}
		Vector3[] v = mesh.vertices;

		int count = mesh.vertexCount;
		if (count > 0) 
		{
			float bottomY = v[0].y;
			float topY = v[0].y;
			for (int i = 1; i < count; i++) 
			{
				float y = v[i].y;
				if (y > topY) 
				{
					topY = y;
				} 
				else if (y < bottomY) 
				{
					bottomY = y;
				}
			}
			List<Color32> vertexList = new List<Color32>();
			float uiElementHeight = topY - bottomY;
			for (int i = 0; i < count; i++) 
			{
				// With bottomY 0, topY 100 and a vertex at y 25, t is 0.25, so the vertex colour
				// lies a quarter of the way from bottomColor to topColor.
				vertexList.Add(Color32.Lerp(bottomColor, topColor, (v[i].y - bottomY) / uiElementHeight));
			}
			mesh.SetColors(vertexList);
		}
	}

	public override void ModifyMesh(VertexHelper vh)
	{

	}


}
