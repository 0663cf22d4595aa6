/*
 * Base transition: Register stores the owning view, and Show and Hide are empty virtual hooks for
 * subclasses that never call complete.
 */
using UnityEngine;

#pragma warning disable

public class UITransition : MonoBehaviour
{
    public delegate void UITransitionDelegate();

    public UITransitionDelegate transitionComplete;
    public UIView mainView;

    public virtual void Register(UIView view)
    {
        mainView = view;
    }

    public virtual void Show(float duration, UITransitionDelegate complete)
    {
    }

    public virtual void Hide(float duration, UITransitionDelegate complete)
    {
    }
}
