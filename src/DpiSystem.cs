/*
 * Sorts the device screen into one of four aspect buckets and supplies a matching UI reference
 * resolution and orthographic camera size. DpiData.SetDPI must run before SetupDpi or
 * DpiSystem.Start reads DPI, since all three depend on the stored bucket.
 */
using UnityEngine;
using UnityEngine.UI;

public class DpiData
{
    public static DPI DPI;

    static float Check_16_10 = 1.6f;
    static float Check_4_3 = 1.33f;
    static float Check_18_9 = 2f;

    static Vector2 ScreenSize_16_9 = new Vector2(1080, 1920);
    static Vector2 ScreenSize_16_10 = new Vector2(1200, 1920);
    static Vector2 ScreenSize_4_3 = new Vector2(1440, 1920);
    static Vector2 ScreenSize_18_9 = new Vector2(1150, 2300);

    static float CameraSize_16_9 = 9.6f;
    static float CameraSize_16_10 = 9.6f;
    static float CameraSize_4_3 = 9.6f;
    static float CameraSize_18_9 = 11.5f;

    public static void SetDPI()
    {
        // Height over width rounded to two places, e.g. 1080x1920 gives 1.78 (16:9), 1536x2048
        // gives 1.33 (4:3), 1200x1920 gives 1.6 (16:10), 1080x2160 gives 2.0 (18:9).
        var checkX = (float)System.Math.Round((float)Screen.height / Screen.width, 2);

        if (checkX >= Check_18_9)
        {
            DPI = DPI.DPI_18_9;
        }
        else if (checkX == Check_4_3)
        {
            DPI = DPI.DPI_4_3;
        }
        else if (checkX == Check_16_10)
        {
            DPI = DPI.DPI_16_10;
        }
        else
        {
            DPI = DPI.DPI_16_9;
        }
    }

    public static Vector2 ScreenSize()
    {
        switch (DPI)
        {
            case DPI.DPI_16_9:
                return ScreenSize_16_9;

            case DPI.DPI_16_10:
                return ScreenSize_16_10;

            case DPI.DPI_4_3:
                return ScreenSize_4_3;

            case DPI.DPI_18_9:
                return ScreenSize_18_9;
        }

        //預設
        return ScreenSize_16_9;
    }

    public static float CameraSize()
    {
        switch (DPI)
        {
            case DPI.DPI_16_9:
                return CameraSize_16_9;

            case DPI.DPI_16_10:
                return CameraSize_16_10;

            case DPI.DPI_4_3:
                return CameraSize_4_3;

            case DPI.DPI_18_9:
                return CameraSize_18_9;
        }

        //預設
        return CameraSize_16_9;
    }
}

public class DpiSystem : SingletonMono<DpiSystem>
{
    [SerializeField] Camera CameraMain;
    [SerializeField] CanvasScaler[] CanvasScalersAll;
    [SerializeField] RectTransform RectTransformTextMoney;

    #region implement

    void Start()
    {
        SpecialDPIDo();
    }

    #endregion implement

    #region Setup

    public void SetupDpi()
    {
        // Only the 18:9 bucket gets a larger camera size (11.5 instead of 9.6), so it shows more
        // of the world vertically.
        CameraMain.orthographicSize = DpiData.CameraSize();

        for (int i = 0; i < CanvasScalersAll.Length; i++)
        {
            // Null entries in the array are skipped.
            if (CanvasScalersAll[i] != null)
            {
                CanvasScalersAll[i].referenceResolution = DpiData.ScreenSize();
            }
        }
    }

    void SpecialDPIDo()
    {
        // On 18:9 screens the money text is moved 120 units down while its x position is kept.
        if (DpiData.DPI == DPI.DPI_18_9)
        {
            RectTransformTextMoney.anchoredPosition =
                Vector2.right * RectTransformTextMoney.anchoredPosition.x +
                Vector2.up * (RectTransformTextMoney.anchoredPosition.y - 120);
        }
    }

    #endregion Setup

}
