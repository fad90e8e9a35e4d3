/// <summary>
/// Plain value struct with two public int fields.
/// </summary>
public struct testa
{
    public int a;
    public int b;
}
