using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sits on a Text label and writes into it the LocalizationTable text of its id in the current
/// language.
/// </summary>
public class TextLocalization : MonoBehaviour
{
    [SerializeField]
    private string ID = string.Empty;

    private void Start()
    {
        TableStation.Load<LocalizationTable>().AddTextLocalization(this);
        SetLocalization();
    }

    public void SetLocalization()
    {
        GetComponent<Text>().text = TableStation.Load<LocalizationTable>().LocalizationText(ID);
    }
}
