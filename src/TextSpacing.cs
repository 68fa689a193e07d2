/*
 * UI mesh effect that adds horizontal spacing between the characters of a Text by shifting glyph
 * vertices.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("UI/Effects/TextSpacing")]
public class TextSpacing : BaseMeshEffect
{
    public float _textSpacing = 1.0f;

    /// <summary>
    /// Implemented by derrived classes to modify the vertices of the Mesh instead of modifying the vertices of the IVertexModifier.
    /// </summary>
    public override void ModifyMesh(VertexHelper vh)
    {
        if (!base.IsActive() || vh.currentVertCount == 0)
        {
            return;
        }
        Text text = base.GetComponent<Text>();
        if (text == null)
        {
            Debug.LogError("Missing Text component");
            return;
        }
        List<UIVertex> verts = new List<UIVertex>();
        vh.GetUIVertexStream(verts);
        string[] lineStr = text.text.Split('\n');
        Line[] lines = new Line[lineStr.Length];
        // Each line's character count includes the newline that Split removed, except on the last
        // line; the next line starts one past the previous line's EndVertexIndex.
        for (int i = 0; i < lines.Length; ++i)
        {
            if (i == 0)
            {
                lines[i] = new Line(0, lineStr[i].Length + 1);
            }
            else if (i > 0 && i < lines.Length - 1)
            {
                lines[i] = new Line(lines[i - 1].EndVertexIndex + 1, lineStr[i].Length + 1);
            }
            else
            {
                lines[i] = new Line(lines[i - 1].EndVertexIndex + 1, lineStr[i].Length);
            }
        }

        UIVertex v;
        for (int i = 0; i < lines.Length; ++i)
        {
            // Starts at the second glyph so the first keeps its place; each later glyph moves by
            // the spacing times its offset in the line, so spacing 2 moves the third glyph by 4.
            for (int j = lines[i].StartVertexIndex + 6; j <= lines[i].EndVertexIndex; j++)
            {
                // Indices outside the vertex stream are skipped.
                if (j < 0 || j >= verts.Count)
                {
                    continue;
                }
                v = verts[j];
                v.position += new Vector3(_textSpacing * ((j - lines[i].StartVertexIndex) / 6), 0, 0);
                verts[j] = v;
                // The stream holds six vertices per quad as two triangles (0,1,2 and 2,3,0), while
                // vh holds four per quad. Stream positions 0 to 2 map to quad vertices 0 to 2, and
                // position 4 maps to vertex 3; j 16 is quad 2, position 4, and is written to index
                // 11.
                if (j % 6 <= 2)
                {
                    vh.SetUIVertex(v, j / 6 * 4 + j % 6);
                }
                if (j % 6 == 4)
                {
                    vh.SetUIVertex(v, j / 6 * 4 + j % 6 - 1);
                }
            }
        }
    }
}
