/*
 * Base for JSON-backed tables. The constructor loads a Resources text asset at "Table/" plus the
 * concrete subclass's type name, such as Table/LocalizationTable. It deserializes the asset into
 * an id-to-row dictionary and copies the keys into ListID.
 */
using UnityEngine;
using Newtonsoft.Json;
using System.Collections.Generic;

public interface ITableBase
{

}
public class TableBase<T1> : ITableBase
    where T1 : struct
{
    protected Dictionary<string, T1> TableData = new Dictionary<string, T1>();
    public List<string> ListID = new List<string>();

    public TableBase()
    {
        TextAsset asset = Resources.Load<TextAsset>(Path);
        // A missing asset leaves both collections empty.
        if (asset != null)
        {
            TableData = JsonConvert.DeserializeObject<Dictionary<string, T1>>(asset.text);
            foreach (KeyValuePair<string, T1> data in TableData)
            {
                ListID.Add(data.Key);
            }
        }
    }

    private string Path
    {
        get
        {
            return string.Format("Table/{0}", GetType());
        }
    }

}
