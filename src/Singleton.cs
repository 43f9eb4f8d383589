/// <summary>
/// Creates one shared T on the first read of Instance; the setter can replace or clear it, and a
/// cleared instance is recreated on the next read.
/// </summary>
public class Singleton<T> where T : Singleton<T>, new()
{
    protected static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new T();
            }
            return instance;
        }
        set
        {
            instance = value;
        }
    }
}
