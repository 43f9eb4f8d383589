/*
 * Plain pair of int bounds, Min and Max, with no check between them.
 */
using UnityEngine;



public struct CloneData
{
    public int Min;
    public int Max;
}
