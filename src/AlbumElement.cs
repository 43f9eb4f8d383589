/*
 * Shows one album entry. SetData loads the sprite that the doge table names for an id and gives it
 * its native size. CheckShowHave then applies a single-color material while the player lacks that
 * doge. Tapping opens the share popup, but only for owned doges.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public class AlbumElement : MonoBehaviour
{
    [SerializeField]
    private Image ImageDoge;
    [SerializeField]
    private Material MaterialSingleColor;

    private string ID = string.Empty;

    private void Start()
    {

    }

    public void SetData(string id)
    {
        ID = id;
        ImageDoge.sprite = ResourceStation.LoadAsset<Sprite>(eSourceDirectory.Album, TableStation.Load<DogeTable>().Name(ID));
        ImageDoge.SetNativeSize();
        CheckShowHave();
    }
    public void CheckShowHave()
    {
        if (Singleton<PlayerDataSystem>.Instance.IsHaveDoge(ID))
        {
            ImageDoge.material = null;
        }
        else
        {
            ImageDoge.material = MaterialSingleColor;
        }
    }


    //Callback
    public void ShowShare()
    {
        // Unowned entries ignore taps, and play no sound.
        if (!Singleton<PlayerDataSystem>.Instance.IsHaveDoge(ID))
        {
            return;
        }
        SingletonMono<MusicSystem>.Instance.PlaySound(SoundName.ButtonYes);

        UIStation.Canvas<PopupShare>().Show(ID);
    }
}
