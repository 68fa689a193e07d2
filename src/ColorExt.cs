/*
 * Mesh effect that tints a UI graphic with a two-color gradient. With isMid set, each four-vertex
 * quad is split along the line joining the midpoints of two opposite edges. The new vertices on
 * that line take color and the original corners keep theirs, so each quad blends from its edges to
 * color in the middle. Otherwise the effect measures the bounding box of the whole triangle stream
 * and lerps every vertex from the first vertex's color to color along the chosen axis.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ColorExt : BaseMeshEffect
{
    private enum Direction
    {
        Vertical,
        Horizontal,
    }

    [SerializeField]
    private Direction mDirection;

    [SerializeField]
    private Color color = Color.white;

    [SerializeField]
    private bool isMid = true;

    public override void ModifyMesh(VertexHelper vh)
    {
        if (!IsActive())
        {
            return;
        }
        if(vh.currentVertCount == 0)
        {
            return;
        }

        // Reads vertices in groups of four, so the mesh must consist of whole quads.
        if(isMid)
        {
            var LinesGradientTempVer = new List<UIVertex>();
            for (int i = 0; i < vh.currentVertCount; i += 4)
            {
                UIVertex quadPeakV1 = new UIVertex();
                UIVertex quadPeakV2 = new UIVertex();
                UIVertex quadPeakV3 = new UIVertex();
                UIVertex quadPeakV4 = new UIVertex();

                vh.PopulateUIVertex(ref quadPeakV1, i);
                vh.PopulateUIVertex(ref quadPeakV2, i + 1);
                vh.PopulateUIVertex(ref quadPeakV3, i + 2);
                vh.PopulateUIVertex(ref quadPeakV4, i + 3);

                UIVertex mv1 = new UIVertex();
                // mv1 sits between the second and third corners, and mv2 between the first and
                // fourth. With the usual top-left, top-right, bottom-right, bottom-left order
                // these are the right and left edge midpoints, which gives a horizontal mid line.
                mv1.position = (quadPeakV2.position + quadPeakV3.position) / 2;
                mv1.uv0 = (quadPeakV2.uv0 + quadPeakV3.uv0) / 2;
                mv1.color = color;
                mv1.normal = quadPeakV1.normal;
                mv1.tangent = quadPeakV1.tangent;

                UIVertex mv2 = new UIVertex();
                mv2.position = (quadPeakV1.position + quadPeakV4.position) / 2;
                mv2.uv0 = (quadPeakV1.uv0 + quadPeakV4.uv0) / 2;
                mv2.color = color;
                mv2.normal = quadPeakV1.normal;
                mv2.tangent = quadPeakV1.tangent;

                // Each quad adds six vertices in the order v1, v2, mv1, v3, v4, mv2, and the index
                // loop below relies on this layout.
                LinesGradientTempVer.Add(quadPeakV1);
                LinesGradientTempVer.Add(quadPeakV2);
                LinesGradientTempVer.Add(mv1);

                LinesGradientTempVer.Add(quadPeakV3);
                LinesGradientTempVer.Add(quadPeakV4);
                LinesGradientTempVer.Add(mv2);
            }

            var LinesGradientTempIndex = new List<int>();
            // Per group of six, the four triangles are (v1, v2, mv1), (v1, mv1, mv2), (mv1, v3,
            // v4) and (mv1, v4, mv2), which cover the upper and lower halves.
            for (int i = 0; i < LinesGradientTempVer.Count; i += 6)
            {
                LinesGradientTempIndex.Add(i);
                LinesGradientTempIndex.Add(i + 1);
                LinesGradientTempIndex.Add(i + 2);

                LinesGradientTempIndex.Add(i);
                LinesGradientTempIndex.Add(i + 2);
                LinesGradientTempIndex.Add(i + 5);

                LinesGradientTempIndex.Add(i + 2);
                LinesGradientTempIndex.Add(i + 3);
                LinesGradientTempIndex.Add(i + 4);

                LinesGradientTempIndex.Add(i + 2);
                LinesGradientTempIndex.Add(i + 4);
                LinesGradientTempIndex.Add(i + 5);
            }
            // The original quads are dropped and replaced by the split geometry.
            vh.Clear();
            vh.AddUIVertexStream(LinesGradientTempVer, LinesGradientTempIndex);
        }
        else
        {
            var lineVertexStream = new List<UIVertex>();
            // GetUIVertexStream yields a triangle list with three vertices per triangle, so it is
            // written back with AddUIVertexTriangleStream.
            vh.GetUIVertexStream(lineVertexStream);

            if (lineVertexStream == null || lineVertexStream.Count == 0)
            {
                return;
            }

            var firstColor = (Color)lineVertexStream[0].color;

            // The bounds start at the first vertex, so the else-if below is enough: a value cannot
            // be both above the max and below the min.
            var maxY = lineVertexStream[0].position.y;
            var minY = lineVertexStream[0].position.y;
            var maxX = lineVertexStream[0].position.x;
            var minX = lineVertexStream[0].position.x;

            for (var i = 1; i < lineVertexStream.Count; i++)
            {
                var y = lineVertexStream[i].position.y;
                if (y > maxY)
                {
                    maxY = y;
                }
                else if (y < minY)
                {
                    minY = y;
                }

                var x = lineVertexStream[i].position.x;
                if (x > maxX)
                {
                    maxX = x;
                }
                else if (x < minX)
                {
                    minX = x;
                }
            }

            for (var i = 0; i < lineVertexStream.Count; i++)
            {
                var uiVertex = lineVertexStream[i];
                float uiElementHeight = 0;
                if (mDirection == Direction.Vertical)
                {
                    // For example, with minY 0 and maxY 20, a vertex at y 5 gives 0.25, so it
                    // takes a quarter of the way from the first color to color.
                    uiElementHeight = (uiVertex.position.y - minY)
                        / (maxY - minY);
                }
                else
                {
                    uiElementHeight = (uiVertex.position.x - minX)
                        / (maxX - minX);
                }

                uiVertex.color = Color.Lerp(firstColor, color, uiElementHeight);

                lineVertexStream[i] = uiVertex;
            }

            vh.Clear();
            vh.AddUIVertexTriangleStream(lineVertexStream);
        }
    }
}
