/*
 * Snapshot of one placed dog: its id, box flag and type, race flag, position, rotation and run
 * state.
 */
using UnityEngine;




public struct DogePlaceState
{
    public string ID;
    public bool IsBoxing;
    public eBoxType BoxType;

    public bool IsOnRace;
    public Vector3 NowPos;
    public Quaternion NowAngle;
    public DogeRunStateNow DogeRunStateNow;
}
