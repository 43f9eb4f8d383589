/*
 * Slides a full-screen cover up over the view to switch stages and slides it away afterwards. The
 * persisted IsChangeStage flag links the two halves.
 */
using DG.Tweening;
using UnityEngine;

public class SwitchStageObject : SingletonMono<SwitchStageObject>
{
    [SerializeField] private GameObject GameObjectThis = null;
    [SerializeField] private RectTransform RectTransformThis = null;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {

        // The flag set by ShowObject makes the next Start reveal the view by sliding the cover off
        // and clearing the flag; without the flag the cover simply stays inactive.
        if (PlayerPrefsSystem.IsChangeStage)
            HideObject();
        else
            GameObjectThis.SetActive(false);
    }

    public void ShowObject(AfterSwitchStageObjectShow afterSwitchStageObjectShow = null)
    {
        RectTransformThis.anchoredPosition = Vector2.up * -7000;
        GameObjectThis.SetActive(true);
        PlayerPrefsSystem.IsChangeStage = true;
        RectTransformThis.DOAnchorPos(Vector2.zero, 1).OnComplete(() => { if(afterSwitchStageObjectShow != null) afterSwitchStageObjectShow(); });
    }

    private void HideObject()
    {
        RectTransformThis.anchoredPosition = Vector2.zero;
        PlayerPrefsSystem.IsChangeStage = false;
        RectTransformThis.DOAnchorPos(Vector2.up * 7000, 1).OnComplete(() => { GameObjectThis.SetActive(false); });
    }
}
