/// <summary>
/// Moves the panel 10000 units right at Start. Once Show brings it back to the origin and sets
/// IsShow, the next left mouse press calls Application.Quit.
/// </summary>
public class PopupError : SingletonMono<PopupError>
{
    //連動物件
    [UnityEngine.SerializeField]
    private UnityEngine.RectTransform RectTransformThis;

    private bool IsShow;


    private void Start()
    {
        this.RectTransformThis.anchoredPosition = UnityEngine.Vector2.right * 10000f;
    }

    public void Show()
    {
        this.RectTransformThis.anchoredPosition = UnityEngine.Vector2.zero;
        this.IsShow = true;
    }

    private void Update()
    {
        if (UnityEngine.Input.GetMouseButtonDown(0) && this.IsShow)
        {
            UnityEngine.Application.Quit();
        }
    }
}
