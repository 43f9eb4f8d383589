using UnityEngine;


/// <summary>
/// Sound data.
/// </summary>
[System.Serializable]
public struct BGMData
{
    public BGMName Name;
    public AudioClip AudioClip;
}


/// <summary>
/// Sound name.
/// </summary>
public enum BGMName
{
    /// <summary>
    /// None is 0, so a default BGMData names no track.
    /// </summary>
    None = 0,
    Stage1,
    SpeedUp1,            
    Stage2,        
    SpeedUp2,         
} 
