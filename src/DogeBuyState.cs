/*
 * Value type that pairs an int Times with a bool Is10Per.
 */
using UnityEngine;



public struct DogeBuyState
{
    public int Times;

    public bool Is10Per;
}
