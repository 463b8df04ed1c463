/*
 * Locates neighbouring rooms and arms the room's child doors. Start gathers the doors, and a
 * coroutine later calls Init on each one, which makes their colliders triggers and lets them react
 * to the player.
 */
using System;
using System.Collections;
using Sirenix.Utilities;
using UnityEngine;

public class Room : MonoBehaviour
{
    private Door[] _doors;

    [SerializeField]
    private float _activateDoorsDelay = 1f;

    /// <summary>
    /// The neighbour sits one room-size away: 16 units times local Y scale vertically, or 20 units
    /// times local X scale horizontally. For example, East with scale 2 at x=5 gives x=45.
    /// </summary>
    public Vector2 CalcNextRoomPosition(Direction direction)
    {
        var position = transform.position;
        var scale = transform.localScale;

        var nextPosition = new Vector2(position.x, position.y);

        switch (direction)
        {
            case Direction.North:
                nextPosition.y += scale.y * 16f;
                break;
            case Direction.East:
                nextPosition.x += scale.x * 20f;
                break;
            case Direction.South:
                nextPosition.y -= scale.y * 16f;
                break;
            case Direction.West:
                nextPosition.x -= scale.x * 20f;
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(direction), direction, null);
        }

        return nextPosition;
    }

    public void DestroyDoors()
    {
        _doors.ForEach(door => Destroy(door.gameObject));
    }
    
    private void Start()
    {
        _doors = GetComponentsInChildren<Door>();
        StartCoroutine(ActivateDoors());
    }

    
    private IEnumerator ActivateDoors()
    {
        yield return new WaitForSeconds(_activateDoorsDelay);
        _doors.ForEach(door => door.Init(this));
    }
}
