/*
 * Once its room calls Init, turns the door's collider into a trigger and asks the game manager to
 * change rooms toward the door's side when a Player-tagged object enters.
 */
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
public class Door : MonoBehaviour
{
    [SerializeField]
    private Direction _direction;

    private Collider2D _triggerCollider;

    private Room _room;

    public void Init(Room room)
    {
        _room = room;
        
        if (_triggerCollider != null)
        {
            _triggerCollider.isTrigger = true;
        }
    }
    private void Awake()
    {
        _triggerCollider = GetComponent<Collider2D>();
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // Entries before Init are ignored, so the door stays inert during the room's activation
        // delay.
        if (!other.gameObject.CompareTag("Player") || _room == null) return;

        var player = other.GetComponent<Player>();
        GameManager.Instance.ChangeRoom(_direction, player);
    }
}
