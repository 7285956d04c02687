/*
 * Replaces a Simple Image's four-vertex quad with the sprite's own mesh, so only the sprite's
 * outline is drawn. Each sprite vertex is normalised within the sprite's bounds and stretched
 * across the rectangle that the quad covered. The sprite's UVs and triangles are kept, and the
 * image colour is applied to every vertex.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UnityEngine.UI {
	
	[AddComponentMenu("UI/Effects/PolygonImage", 16)][RequireComponent (typeof(Image))]
	public class PolygonImage : BaseMeshEffect {

		protected PolygonImage() {
		}
		
		public override void ModifyMesh (VertexHelper vh)
		{

			Image image = GetComponent<Image>();

			if (image.type != Image.Type.Simple) {
				return;
			}

			Sprite sprite = image.overrideSprite;

			// Six triangle indices mean the sprite mesh is just a two-triangle rectangle, so the
			// default quad already matches it.
			if (sprite == null || sprite.triangles.Length == 6) {
				return;
			}
			
			if (vh.currentVertCount != 4)
			{
				return;
			}
		
			UIVertex vertex = new UIVertex();
			// Vertex 0 is taken as the quad's bottom-left corner and vertex 2 as its top-right
			// corner.
			vh.PopulateUIVertex(ref vertex, 0);
			Vector2 bottomLeft = vertex.position;
		
			vh.PopulateUIVertex(ref vertex, 2);
			Vector2 topRight = vertex.position;

			int vertexCount = sprite.vertices.Length;
			List<UIVertex> vertices = new List<UIVertex>(vertexCount);
			Vector2 offset = sprite.bounds.center;
			Vector2 scale = new Vector2(1.0f / sprite.bounds.size.x, 1.0f / sprite.bounds.size.y);

			for (int i = 0; i < vertexCount; i++) {

				vertex = new UIVertex();
				// A vertex at the bounds centre maps to 0.5. With bounds centre 0 and width 2, x=1
				// gives 1×0.5+0.5=1, which is the right edge.
				float xr = (sprite.vertices[i].x - offset.x) * scale.x + 0.5f;
				float yr = (sprite.vertices[i].y - offset.y) * scale.y + 0.5f;
				vertex.position = new Vector2(Mathf.Lerp(bottomLeft.x, topRight.x, xr), Mathf.Lerp(bottomLeft.y, topRight.y, yr));
				vertex.color = image.color;
				vertex.uv0 = sprite.uv[i];

				vertices.Add(vertex);

			}

			vertexCount = sprite.triangles.Length;
			List<int> triangles = new List<int>(vertexCount);
		
			for (int j = 0; j < vertexCount; j++) {
				triangles.Add(sprite.triangles[j]);
			}

			// The original quad is cleared so only the sprite's mesh is drawn.
			vh.Clear();
			vh.AddUIVertexStream(vertices, triangles);

		}
	}
}
