/*
 * Colours a UI graphic's vertices with a two-colour gradient. ModifyMesh finds the lowest and
 * highest vertex along the chosen axis, then blends each vertex between EndColor and StartColor by
 * its place in that range, shifted by Offset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


	[AddComponentMenu("UI/Effects/Gradient")]
	public class Gradient : BaseMeshEffect {

		public enum Type
		{
			Vertical,
			Horizontal,
		}

		[SerializeField] private Color32	StartColor	= Color.white;

		[SerializeField] private Color32	EndColor	= Color.black;


		[SerializeField] public Type			GradientType	= Type.Vertical;

		[SerializeField] [Range(-1.5f, 1.5f)] public float				Offset			= 0;

		public override void ModifyMesh(VertexHelper helper)
		{
			// Inactive effects and empty meshes are left unchanged.
			if (!IsActive() || helper.currentVertCount == 0)
			{
				return;
			}

			var vertexList = new List<UIVertex>();

			helper.GetUIVertexStream( vertexList );

			int nCount = vertexList.Count;
			switch ( GradientType )
			{
			case Type.Vertical:
			{
				// Vertex 0 seeds both bounds, so the loop only checks the rest.
				float bottomY = vertexList[0].position.y;
				float topY = vertexList[0].position.y;
				float y = 0;

				for ( int i = nCount - 1; i >= 1; --i )
				{
					y = vertexList[i].position.y;
					if ( y > topY )
					{
						topY = y;
					}
					else if ( y < bottomY )
					{
						bottomY = y;
					}
				}

				float inverseHeight = 1 / (topY - bottomY);

				var vertex = new UIVertex();
				for ( int i = 0; i < helper.currentVertCount; ++i )
				{
					helper.PopulateUIVertex( ref vertex, i );
					// Color32.Lerp clamps t to 0..1, so the bottom gets EndColor and the top
					// StartColor; with Offset 0.5, a vertex three quarters up gets t of 0.25.
					vertex.color = Color32.Lerp( EndColor, StartColor, ( vertex.position.y - bottomY ) * inverseHeight - Offset );
					helper.SetUIVertex( vertex, i );
				}
				break;
			}
			case Type.Horizontal:
			{
				float left = vertexList[0].position.x;
				float right = vertexList[0].position.x;
				float x = 0;

				for ( int i = nCount - 1; i >= 1; --i )
				{
					x = vertexList[i].position.x;
					if ( x > right )
					{
						right = x;
					}
					else if ( x < left )
					{
						left = x;
					}
				}

				float inverseWidth = 1 / (right - left);

				var vertex = new UIVertex();
				for ( int i = 0; i < helper.currentVertCount; ++i )
				{
					helper.PopulateUIVertex( ref vertex, i );
					// Same mapping on x: the left edge gets EndColor and the right edge
					// StartColor.
					vertex.color = Color32.Lerp( EndColor, StartColor, ( vertex.position.x - left ) * inverseWidth - Offset );
					helper.SetUIVertex( vertex, i );
				}
				break;
			}
			}
		}

	}
