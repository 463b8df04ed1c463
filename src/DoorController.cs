/*
 * Slides the two door halves along local X over two seconds, the left one to -3 and the right one
 * to 2.
 */
using DG.Tweening;
using UnityEngine;

public class DoorController : MonoBehaviour
{
    public Transform Left;
    public Transform Right;

    void Start()
    {
    }

    void Update()
    {
    }

    public void Open()
    {
        Left.DOLocalMoveX(-3, 2);
        Right.DOLocalMoveX(2, 2);
        DOTween.Play(Left);
        DOTween.Play(Right);
    }
}
