/*
 * Scene singleton holding two inspector flags; Start keeps its GameObject alive across scene
 * loads.
 */
using UnityEngine;

public class TestMode : SingletonMono<TestMode>
{
    public bool IsTest;

    public bool IsUseAdMob;

    private void Start()
    {
        DontDestroyOnLoad(gameObject);
    }

    private void Update()
    {
    }
}
