/*
 * Asset holding a level number and its list of rooms.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Level", menuName = "Gameplay/Level", order = 0)]
public class LevelData : ScriptableObject
{
    public int Level;
    public List<RoomData> Rooms;
}
