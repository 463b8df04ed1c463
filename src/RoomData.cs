using UnityEngine;
using UnityEngine.Serialization;

/// <summary>
/// Data used to initialize a room.
/// </summary>
[CreateAssetMenu(fileName = "Room", menuName = "Gameplay/Room", order = 0)]
public class RoomData : ScriptableObject
{
    /// <summary>
    /// The direction the player needs to take to reach the next room.
    /// When the player isn't in this direction, the player dies as the ghost outside the last room is let loose.
    /// </summary>
    [FormerlySerializedAs("nextRoomDirection")]
    public Direction NextRoomDirection;

    /// <summary>
    /// The prefab for the room.
    /// </summary>
    [FormerlySerializedAs("roomPrefab")]
    public GameObject RoomPrefab;

    /// <summary>
    /// The radius of the visible player light.
    /// </summary>
    [FormerlySerializedAs("playerLightRadius")]
    public float PlayerLightRadius;

    /// <summary>
    /// The audio played when entering this room.
    /// </summary>
    public RoomAudioData RoomAudio;
}
