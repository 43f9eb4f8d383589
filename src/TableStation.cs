/*
 * Caches one instance per table type, keyed by type name. The first Load constructs the table,
 * which reads its data; later calls return the stored instance.
 */
using System.Collections.Generic;
public class TableStation : Singleton<TableStation>
{
    private static Dictionary<string, ITableBase> collection = new Dictionary<string, ITableBase>();

    public static T Load<T>() where T : class, new()
    {
        string key = string.Format("{0}", typeof(T));
        if (collection.ContainsKey(key))
        {
            return collection[key] as T;
        }
        else
        {
            T data = new T();
            collection.Add(key, data as ITableBase);

            return data;
        }
    }


}
