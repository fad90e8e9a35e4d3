/// <summary>
/// Describes one line of text as a range of vertex-stream indices, six per character. For example,
/// start 12 and length 3 give an end of 29 and a count of 18.
/// </summary>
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
        get
        {
            return _startVertexIndex;
        }
    }

    public int EndVertexIndex
    {
        get
        {
            return _endVertexIndex;
        }
    }

    public int VertexCount
    {
        get
        {
            return _vertexCount;
        }
    }
}
