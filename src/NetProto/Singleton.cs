namespace NetProto
{
    /// <summary>
    /// The global Singleton under the NetProto name: NetProto.Singleton&lt;T&gt;.Instance and
    /// Singleton&lt;T&gt;.Instance are the same object.
    /// </summary>
    public class Singleton<T> : global::Singleton<T> where T : new()
    {
    }
}
