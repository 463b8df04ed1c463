using UnityEngine;

/// <summary>
/// Base for collectable item assets; one asset can be collected many times, and each pickup adds
/// the same reference to the inventory.
/// </summary>
public abstract class Item : ScriptableObject
{
    [SerializeField] private string _name;
    [SerializeField] private string _description;
    [SerializeField] private Sprite _icon;

    public string Name => _name;
    public string Description => _description;
    public Sprite Icon => _icon;

    /// <summary>
    /// Called when the item is collected. Does nothing by default.
    /// </summary>
    public virtual void Interact()
    {
    }
}
