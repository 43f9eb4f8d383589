/*
 * Swaps a slot's marker sprite among the three entries of SpritesDogePlace and shows or hides a
 * tips sprite. Callers pick each look directly, and nothing here records which one is showing.
 */
using UnityEngine;

public class DogePlace : MonoBehaviour
{
    public Transform TransformThis;

    [SerializeField]
    private SpriteRenderer SpriteRendererDogePlace;

    [SerializeField]
    private SpriteRenderer SpriteRendererBackTips;

    [SerializeField]
    private SpriteRenderer SpriteRendererLevel;

    [SerializeField]
    private Sprite[] SpritesLevel;

    [SerializeField]
    private Sprite[] SpritesDogePlace = new Sprite[3];

    // Start is called before the first frame update
    void Start()
    {

    }

    //擺進來狗狗講上一隻同種類的說
    public void ShowSameDogeIDPlace()
    {
        SpriteRendererDogePlace.sprite = SpritesDogePlace[1];
    }

    //離開講下一隻狗狗把自已清掉
    public void CancelSameDogeIDPlace()
    {
        SpriteRendererDogePlace.sprite = SpritesDogePlace[0];
    }

    //顥示指示目前擺一隻不同種類的狗
    public void ShowOrangePlace()
    {
        SpriteRendererDogePlace.sprite = SpritesDogePlace[2];
    }

    public void ShowBackTips(bool show)
    {
        // Hiding sets the color to fully transparent instead of disabling the renderer, so the
        // renderer stays enabled either way.
        SpriteRendererBackTips.color = show ? Color.white : Color.clear;
    }

    public void SetLevel(int level = -1)
    {
        if (level == -1) return;
    }
}
