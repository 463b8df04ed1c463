/*
 * Asset describing one room's sound. AudioManager reads these fields.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "RoomAudio", menuName = "Gameplay/Room/Audio")]
public class RoomAudioData : ScriptableObject
{
    public AudioClip Music;
    public AudioClip Ambient;
    public AudioClip[] AmbientAdditions;
    public bool IsSaveRoom;
    /// <summary>
    /// The maximum is exclusive when used for delays, so the actual wait is at most Max minus one
    /// second.
    /// </summary>
    [Range(1, 30)]
    public int MinSecondsBetweenAmbientAddition = 5;
    [Range(1, 30)]
    public int MaxSecondsBetweenAmbientAddition = 10;
    /// <summary>
    /// Volume bounds are picked inclusively, between 0 and 1.
    /// </summary>
    [Range(0f, 1f)]
    public float MinAmbientAdditionVolume = 0.5f;
    [Range(0f, 1f)]
    public float MaxAmbientAdditionVolume = 0.9f;
}
