/*
 * Base for UI panels: each one registers with UIStation in Awake, and Show and Hide switch the
 * game system's idle state.
 */
using UnityEngine;


public class GUIBase : MonoBehaviour
{
    

    protected virtual void Awake()
    {
        SingletonMono<UIStation>.Instance.Add(this);
    }


    public virtual void Show()
    {
        SingletonMono<GameSystem>.Instance.ResidentIdle();
    }
    public virtual void Hide()
    {
        SingletonMono<GameSystem>.Instance.BackToIdle();
    }
}
