/*
 * Transition whose Show and Hide do nothing and never call complete.
 */
using DG.Tweening;
using UnityEngine;

#pragma warning disable
public class FriendLeaderboardTransition : UITransition
{
    public override void Show(float duration, UITransitionDelegate complete)
    {
    }

    public override void Hide(float duration, UITransitionDelegate complete)
    {
    }
}
