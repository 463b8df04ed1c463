/*
 * Item asset holding a light radius, 1 by default, with no collection behaviour.
 */
using JetBrains.Annotations;
using UnityEngine;

[CreateAssetMenu(fileName = "Page", menuName = "Gameplay/Items/Torch")]
[UsedImplicitly]
public class TorchItem : Item
{
    [SerializeField] private float _lightRadius = 1f;
    public float LightRadius => _lightRadius;
}
