/*
 * Plays a short 2X speed-up banner. Show places the pieces, and a coroutine slides them in and out
 * before hiding the popup, about 1.5 seconds in all.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class PopupSpeedUp : GUIBase
{
    [SerializeField] private RectTransform RectTransformThis = null;
    [SerializeField] private RectTransform RectTransformBack = null;
    [SerializeField] private RectTransform RectTransform2X = null;
    [SerializeField] private RectTransform RectTransformImageBone = null;
    [SerializeField] private AnimationCurve AnimationCurveMoveOut = null;
    public bool IsOpen { get; private set; }

    private void Start()
    {

    }

    public override void Show()
    {
        base.Show();

        RectTransformThis.anchoredPosition = Vector2.zero;
        // The back starts flat (Y scale 0) and both images start far to the right. The 2X image
        // stays 250 units right of and 235 below the bone at every stage.
        RectTransformBack.localScale = new Vector3(1, 0, 1);
        RectTransformImageBone.anchoredPosition = Vector2.right * 3000 + Vector2.up * 90;
        RectTransform2X.anchoredPosition = Vector2.right * 3250 + Vector2.up * -145;

        StartCoroutine(PlaySpeedUp());
        IsOpen = true;
    }

    private IEnumerator PlaySpeedUp()
    {
        RectTransformBack.DOScaleY(1, 0.25f);
        yield return new WaitForSeconds(0.25f);
        RectTransformImageBone.DOAnchorPos(Vector2.right * 0 + Vector2.up * 90, 0.25f);
        RectTransform2X.DOAnchorPos(Vector2.right * 250 + Vector2.up * -145, 0.25f);

        // This one-second wait starts as the slide-in begins, so the pieces rest in place for
        // about 0.75 seconds.
        yield return new WaitForSeconds(1);
        RectTransformImageBone.DOAnchorPos(Vector2.right * -3000 + Vector2.up * 90, 0.25f).SetEase(AnimationCurveMoveOut);
        RectTransform2X.DOAnchorPos(Vector2.right * -2750 + Vector2.up * -145, 0.25f).SetEase(AnimationCurveMoveOut);
        RectTransformBack.DOScaleY(0, 0.25f);

        // Waits for the exit tweens to finish before moving the root off-screen.
        yield return new WaitForSeconds(0.25f);
        Hide();
    }

    private void Hide()
    {
        base.Hide();

        RectTransformThis.anchoredPosition = Vector2.right * 10000;
        IsOpen = false;
    }
}
