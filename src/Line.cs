/*
 * Holds the vertex range of a line of length units at six vertices each, with an inclusive end.
 * For example, length 3 from vertex 12 gives a count of 18 and an end of 29.
 */
using UnityEngine;
using UnityEngine.UI;
 
public class Line
{
    private int _startVertexIndex;
    private int _endVertexIndex;
    private int _vertexCount;
 
    public Line(int startVertexIndex, int length)
    {
        _startVertexIndex = startVertexIndex;
        _endVertexIndex = length * 6 - 1 + startVertexIndex;
        _vertexCount = length * 6;
    }
 
    public int StartVertexIndex
    {
        get { return _startVertexIndex; }
    }
 
    public int EndVertexIndex
    {
        get { return _endVertexIndex; }
    }
 
    public int VertexCount
    {
        get { return _vertexCount; }
    }
}
