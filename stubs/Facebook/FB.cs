// Stand-in for the Facebook SDK (Facebook.Unity.FB): Init only marks it initialized and logs.
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null)
        {
            Debug.Log("[Facebook stand-in] init");
            IsInitialized = true;
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }
    }
}
