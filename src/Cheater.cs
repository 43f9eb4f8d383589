/*
 * Registers a click handler on an assigned image in Start; every click adds 10^18 to the money
 * held by ValueSystem.
 */
using UnityEngine;

public class Cheater : MonoBehaviour
{
    [SerializeField]
    private GameObject GameObjectImageCheaterMoney;

    private void Start()
    {
        EventTriggerListener.Get(GameObjectImageCheaterMoney).onClick += ClickCheaterMoney;
    }

    private void ClickCheaterMoney(GameObject gameObjectClick)
    {
        SingletonMono<ValueSystem>.Instance.Money += 1000000000000000000L;
    }
}
