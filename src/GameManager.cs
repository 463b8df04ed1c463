using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Manager that handles the <see cref="Player"/> inventory, room loading, level loading and death.
/// </summary>
public class GameManager : MonoBehaviour
{
    [SerializeField] private float _roomDestroyDelay = 1f;
    [SerializeField] private List<LevelData> _levels;
    /// <summary>
    /// Index into _levels; ChangeRoom keeps it at the last level once that level is finished.
    /// </summary>
    [SerializeField] private int _currentLevel = 0;
    
    [SerializeField] private List<Item> _inventory = new List<Item>();
    /// <summary>
    /// The front of the queue is the room the player is in now; its NextRoomDirection decides the
    /// correct exit.
    /// </summary>
    private readonly Queue<RoomData> _currentRoomQueue = new Queue<RoomData>();
    private Room _activeRoom;

    private CameraController _camera;
    private DialogBox _dialogBox;
    private AudioManager _audioManager;
    
    /// <summary>
    /// Singleton instance
    /// </summary>
    public static GameManager Instance { get; private set; }
    
    /// <summary>
    /// Input Mapping.
    /// </summary>
    public InputMapping InputMapping { get; private set; }

    /// <summary>
    /// Changes the current room to a next room by using given direction. Direction must be the same as
    /// the correct next room. This is because there is no way to go back to the previous room.
    /// When the given move direction is not the same as the correct next room, the player will instantly
    /// die after moving to the next room.
    /// </summary>
    /// <param name="direction">The direction the player went</param>
    /// <param name="player">The player that wants to change rooms</param>
    public void ChangeRoom(Direction direction, Player player)
    {
        RoomData currentRoomData = _currentRoomQueue.Peek();
        // Only the correct exit advances the queue; any other exit reloads the level and the next
        // room is built from its first entry.
        if (direction == currentRoomData.NextRoomDirection)
        {
            _currentRoomQueue.Dequeue();
            // An emptied queue means the level is finished, so the next level's rooms (the last
            // level's again after the last) are loaded before Peek.
            if (_currentRoomQueue.Count == 0)
            {
                _currentLevel = Mathf.Min(_currentLevel + 1, _levels.Count - 1);
                RefreshRooms();
            }
            _audioManager.PlayRoomAudio(_currentRoomQueue.Peek().RoomAudio);
        }
        else
        {
            _audioManager.PlayDefaultRoomAudio();
            RefreshRooms();
        }
        
        // The new room is placed next to the old one in the chosen direction, even after a wrong
        // exit.
        Vector2 nextRoomPosition = _activeRoom.CalcNextRoomPosition(direction);
        Room newActiveRoom = InstantiateRoom(nextRoomPosition);
        // Input stays off until the camera reaches the new room, and the camera callback turns it
        // back on.
        player.DisableInput();

        _camera.MoveTo(nextRoomPosition, player.EnableInput);
        // The old room is kept for _roomDestroyDelay seconds so it remains visible while the
        // camera pans away.
        StartCoroutine(DestroyCurrentRoom(newActiveRoom));
    }

    /// <summary>
    /// Add the given item to the player's inventory.
    /// </summary>
    /// <param name="item">The item to add to the inventory.</param>
    public void AddItem(Item item)
    {
        _inventory.Add(item);
    }

    /// <summary>
    /// Get all items from inventory of the given type.
    /// </summary>
    /// <typeparam name="T">The type of item to get.</typeparam>
    public List<Item> GetItems<T>() where T : Item
    {
        // Exact type match: items of a subclass of T are not returned.
        return _inventory.Where(item => item.GetType() == typeof(T)).ToList();
    }

    /// <summary>
    /// The Queue of rooms has to be refreshed when the player dies or when they complete a level.
    /// </summary>
    private void RefreshRooms()
    {
        _currentRoomQueue.Clear();
        // Throws if _currentLevel is outside _levels.
        _levels[_currentLevel].Rooms.ForEach((RoomData room) => { _currentRoomQueue.Enqueue(room); });
    }
    
    /// <summary>
    /// Destroy the current room after waiting for the delay specified.
    /// </summary>
    /// <param name="next">The next room to be set as the new current room</param>
    private IEnumerator DestroyCurrentRoom(Room next)
    {
        // Doors are removed at once so the player cannot take another exit from the old room
        // during the delay.
        _activeRoom.DestroyDoors();

        yield return new WaitForSeconds(_roomDestroyDelay);
        
        Destroy(_activeRoom.gameObject);
        _activeRoom = next;
    }

    void Awake()
    {
        // Singleton management
        if (Instance == null)
        {
            Instance = this;
            InputMapping = new InputMapping();
            InputMapping.Enable();
            // Filled here so Peek works for anything that calls ChangeRoom before Start; Start
            // refreshes it again.
            _levels[_currentLevel].Rooms.ForEach((RoomData room) => { _currentRoomQueue.Enqueue(room); });
        }
        else
        {
            // Removes only this component, not its GameObject.
            Destroy(this);
        }
    }

    void Start()
    {
        _camera = FindObjectOfType<CameraController>();
        _audioManager = GetComponent<AudioManager>();
        _dialogBox = FindObjectOfType<DialogBox>();
        RefreshRooms();
        // A room placed in the scene is reused; otherwise the first room of the level is spawned
        // at the origin.
        _activeRoom = FindObjectOfType<Room>();
        if (_activeRoom == null)
        {
            _activeRoom = InstantiateRoom(Vector2.zero);
        }
    }

    /// <summary>
    /// Instantiate the next room at the specified position.
    /// </summary>
    /// <param name="position">The position to instantiate the room at</param>
    private Room InstantiateRoom(Vector2 position)
    {
        return Instantiate(_currentRoomQueue.Peek().RoomPrefab, position.ToVector3(), Quaternion.identity)
            .GetComponent<Room>();
    }

    /// <summary>
    /// Kill the player by restarting to the level. Levels are sometimes just both of the
    /// rooms to keep it simple.
    /// </summary>
    /// <param name="player">The player to kill</param>
    public void KillPlayer(Player player)
    {
        // Dying drops back one level, clamped at level 0, then the room queue restarts from that
        // level's first room.
        _currentLevel--;
        if (_currentLevel < 0)
        {
            _currentLevel = 0;
        }
        
        RefreshRooms();
        // The fresh room is placed where the old one was, so the camera does not need to move.
        Room newActiveRoom = InstantiateRoom(_activeRoom.transform.position);
        Destroy(_activeRoom.gameObject);
        _activeRoom = newActiveRoom;
        
        ShowDialog("That ghost nearly got me! Good I could run away. But now I'm again stuck here.\n\n(Press 'E' to close the dialog.)");
    }

    /// <summary>
    /// Shows dialog to the user.
    /// </summary>
    /// <param name="text">The text to show.</param>
    public void ShowDialog(string text)
    {
        _dialogBox.ShowText(text);
    }
}
