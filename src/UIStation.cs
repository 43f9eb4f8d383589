/*
 * Keeps one GUIBase instance per eUI value and finds the key by scanning eUI for the entry whose
 * attribute class type matches. Canvas<T> returns the registered instance or null. The instance
 * methods combine open-state checks across panels and route an escape action to the first open
 * panel.
 */
using System;
using System.Collections.Generic;

public class UIStation : SingletonMono<UIStation>
{
    /// <summary>
    /// Static, so the registry is shared by every UIStation.
    /// </summary>
    static Dictionary<eUI, GUIBase> collection = new Dictionary<eUI, GUIBase>();
    public void Add(GUIBase ui)
    {
        eUI eui = GetUIClassType(ui.GetType());
        if (!collection.ContainsKey(eui))
        {
            collection.Add(eui, ui);
        }
        else if (collection[eui] == null)
        {
            collection[eui] = ui;
        }
    }

    public static T Canvas<T>() where T : GUIBase
    {
        eUI eui = GetUIClassType(typeof(T));
        // A type matching no enum entry maps to eUI.None. Whatever is stored there is returned
        // only if it is of type T, since the as cast yields null otherwise.
        GUIBase ui = collection.ContainsKey(eui) ? collection[eui] : null;
        return ui as T;
    }

    /// <summary>
    /// Linear scan on every call; the match is on the exact type, so a subclass does not find its
    /// base class's entry.
    /// </summary>
    static eUI GetUIClassType(Type sourceType)
    {
        foreach (eUI eui in Enum.GetValues(typeof(eUI)))
        {
            if (aUIAttribute.GetClassType(eui) == sourceType) return eui;
        }
        return eUI.None;
    }

    public bool IsOpen()
    {
        if (Canvas<PopupIAP>().IsOpen) return true;
        if (Canvas<PopupShop>().IsOpen) return true;
        if (Canvas<PopupAlbum>().IsOpen) return true;
        if (Canvas<PopupShare>().IsOpen) return true;
        if (Canvas<PopupOption>().IsOpen) return true;
        if (Canvas<PopupQuit>().IsOpen) return true;
        if (Canvas<PopupRate>().IsOpen) return true;
        if (Canvas<PopupNoSpace>().IsOpen) return true;
        if (Canvas<TipsLevelUp>().IsOpen) return true;
        if (Canvas<TipsOffline>().IsOpen) return true;
        if (Canvas<TipsAdsUpgrade>().IsOpen) return true;
        if (Canvas<TipsNewDoge>().IsOpen) return true;
        if (Canvas<TipsNewStage>().IsOpen) return true;
        return false;
    }

    /// <summary>
    /// Only the first open panel in this priority order gets EscapeDo, with the IAP popup first and
    /// the quit popup last. When none is open, the quit popup is shown.
    /// </summary>
    public void DoPopupOrTipsEscapeDo()
    {
        if (Canvas<PopupIAP>().IsOpen)
        {
            Canvas<PopupIAP>().EscapeDo();
            return;
        }

        if (Canvas<TipsNewStage>().IsOpen)
        {
            Canvas<TipsNewStage>().EscapeDo();
            return;
        }

        if (Canvas<TipsLevelUp>().IsOpen)
        {
            Canvas<TipsLevelUp>().EscapeDo();
            return;
        }

        if (Canvas<TipsOffline>().IsOpen)
        {
            Canvas<TipsOffline>().EscapeDo();
            return;
        }

        if (Canvas<TipsAdsUpgrade>().IsOpen)
        {
            Canvas<TipsAdsUpgrade>().EscapeDo();
            return;
        }

        if (Canvas<TipsNewDoge>().IsOpen)
        {
            Canvas<TipsNewDoge>().EscapeDo();
            return;
        }

        if (Canvas<PopupRate>().IsOpen)
        {
            Canvas<PopupRate>().EscapeDo();
            return;
        }

        if (Canvas<PopupNoSpace>().IsOpen)
        {
            Canvas<PopupNoSpace>().EscapeDo();
            return;
        }

        if (Canvas<PopupShare>().IsOpen)
        {
            Canvas<PopupShare>().EscapeDo();
            return;
        }

        if (Canvas<PopupShop>().IsOpen)
        {
            Canvas<PopupShop>().EscapeDo();
            return;
        }

        if (Canvas<PopupAlbum>().IsOpen)
        {
            Canvas<PopupAlbum>().EscapeDo();
            return;
        }

        if (Canvas<PopupOption>().IsOpen)
        {
            Canvas<PopupOption>().EscapeDo();
            return;
        }
        if (Canvas<PopupQuit>().IsOpen)
        {
            Canvas<PopupQuit>().EscapeDo();
            return;
        }

        Canvas<PopupQuit>().Show();
    }

    /// <summary>
    /// Checks tips only; popups are not counted.
    /// </summary>
    public bool HaveTipsShow()
    {
        if (Canvas<TipsAdsUpgrade>().IsOpen) return true;
        if (Canvas<TipsLevelUp>().IsOpen) return true;
        if (Canvas<TipsNewDoge>().IsOpen) return true;
        if (Canvas<TipsOffline>().IsOpen) return true;
        if (Canvas<TipsNewStage>().IsOpen) return true;
        return false;
    }
}
