public class Singleton<T> 
    where T:new()
{
    /// <summary>
    /// One instance per T, created when Singleton&lt;T&gt; is first used. T needs a public
    /// parameterless constructor, and nothing stops other code from calling new T().
    /// </summary>
    static T _instance = new T();
	/// <summary>
	/// Gets the instance of the Singleton class.
	/// </summary>
	/// <value>The instance.</value>
    public static T Instance
    {
        get { return _instance; }
    }
}
