/*
 * Item whose collection shows its text through the game's dialog box.
 */
using JetBrains.Annotations;
using UnityEngine;

[CreateAssetMenu(fileName = "Page", menuName = "Gameplay/Items/Page")]
[UsedImplicitly]
public class PageItem : Item
{
    [SerializeField, TextArea] private string _text;
    public string Text => _text;
    public override void Interact()
    {
        GameManager.Instance.ShowDialog(Text);
    }
}
