/*
 * Floating money popup. SetData reparents it into the UI group, places it at the spawn point,
 * formats the profit and picks a rise distance from the profit's size. It then waits a frame,
 * nudges wide labels left, and starts the rise tween. The rise chains into a fade, and the end of
 * the fade destroys the object.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;


public class GetMoneyUI : MonoBehaviour
{
    [SerializeField]
    private RectTransform RectTransformThis;
    [SerializeField]
    private Image ImageIcon;
    [SerializeField]
    private Text TextMoney;
    [SerializeField]
    private RectTransform RectTransformTextMoney;


    const float PlayMoveTime = 0.5f;
    const float PlayFadeTime = 0.5f;

    float MoveAdd;


    private void Start()
    {

    }

    public void SetData(long profit, Vector2 spawnPos)
    {
        RectTransformThis.SetParent(SingletonMono<UISystem>.Instance.RectTransformGetMoneyUIGroup, false);
        RectTransformThis.anchoredPosition = spawnPos;
        TextMoney.text = UsefullMethod.MoneyString4Digit(profit);

        // Larger profits rise further: 5,000 rises 160 units and 50 rises 150.
        if (profit >= 1000000000000)
        {
            MoveAdd = 200f;
        }
        else if (profit >= 1000000000 && profit < 1000000000000)
        {
            MoveAdd = 190f;
        }
        else if (profit >= 1000000000 && profit < 1000000000)
        {
            MoveAdd = 180f;
        }
        else if (profit >= 1000000 && profit < 1000000000)
        {
            MoveAdd = 170f;
        }
        else if (profit >= 1000 && profit < 1000000)
        {
            MoveAdd = 160f;
        }
        else
        {
            MoveAdd = 150f;
        }
        StartCoroutine(WaitTween());
    }

    IEnumerator WaitTween()
    {
        // Waits one frame so the label's size can reflect the new text before its width is read.
        yield return null;
        if (RectTransformTextMoney.sizeDelta.x > 95)
        {
            // A label wider than 95 at x over 400 shifts left by the excess, keeping y: width 135
            // at x 500 moves to x 460.
            if (RectTransformThis.anchoredPosition.x > 400)
            {
                RectTransformThis.anchoredPosition =
                    (RectTransformThis.anchoredPosition.x - (RectTransformTextMoney.sizeDelta.x - 95)) * Vector2.right
                    + RectTransformThis.anchoredPosition.y * Vector2.up;
            }
        }
        PlayMoveTween();
    }

    void PlayMoveTween()
    {
        RectTransformThis.DOAnchorPosY(RectTransformThis.anchoredPosition.y + MoveAdd, PlayMoveTime).OnComplete(PlayFadeTween);
    }
    void PlayFadeTween()
    {
        ImageIcon.DOFade(0, PlayFadeTime);
        // Only the text fade's completion destroys the object; the icon fade runs for the same
        // time alongside it.
        TextMoney.DOFade(0f, PlayFadeTime).OnComplete(Destroy);
    }
    void Destroy()
    {
        Destroy(gameObject);
    }
}
