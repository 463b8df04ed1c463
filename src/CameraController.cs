/*
 * Glides the camera to a 2D point with a DOTween ease and keeps its current depth. The caller's
 * callback runs when the move finishes.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class CameraController : MonoBehaviour
{
    [SerializeField]
    private float _moveDuration = 1;
    [SerializeField]
    private Ease _moveEase = Ease.OutCubic;

    public void MoveTo(Vector2 position, Action onComplete)
    {
        var cameraPosition = new Vector3(position.x, position.y, transform.position.z);

        transform.DOMove(cameraPosition, _moveDuration).SetEase(_moveEase).OnComplete(onComplete.Invoke);
        DOTween.Play(transform);
    }
}
