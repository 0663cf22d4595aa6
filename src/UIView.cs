/*
 * Base for a tree of UI views mirrored onto the transform hierarchy. Awake collects child views,
 * finds the parent view and an optional UITransition, then runs the RegisterUIViewDelegate hook.
 * Show, Hide and removal go through the transition when there is one; otherwise they toggle the
 * GameObject directly and fire the matching delegates. AddSubview reparents the transform and
 * appends to subviews, and RemoveSubview drops the entry and destroys the GameObject. Escape and
 * RemoveLastView act on the deepest active view found by GetLastActiveView.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

#pragma warning disable
public class UIView : MonoBehaviour
{

    public delegate void UIViewDelegate(UIView view);

    // 仅赋值 , 未赋初值的 委托。
    public UIViewDelegate willRemoveFromSuperviewDelegate;
    public UIViewDelegate didRemoveFromSuperviewDelegate;
    public UIViewDelegate willAddToSuperviewDelegate;
    // Esc 键
    public UIViewDelegate didEscapeClickDelegate;
    public UIViewDelegate didShowDelegate;
    public UIViewDelegate didHideDelegate;

    /// <summary>
    /// Set in Awake from the transform parent and again by AddSubview. RemoveFromSuperview calls
    /// parent.RemoveSubview, so it needs a non-null parent.
    /// </summary>
    [HideInInspector]
    public UIView parent;

    /// <summary>
    /// List order matters: later entries count as higher for GetLastActiveView.
    /// </summary>
    public readonly List<UIView> subviews = new List<UIView>();

    #region Private Property

    private Image backgroundImage;
    private UITransition transition;
    #endregion

    #region Property

    /// <summary>
    /// Shadows the inherited name and reads and writes the GameObject's name.
    /// </summary>
    public string name
    {
        get { return gameObject.name; }
        set { gameObject.name = value; }
    }

    /// <summary>
    /// Works only when an Image sits on this GameObject; otherwise backgroundImage is null.
    /// </summary>
    public Color backgroundColor
    {
        get { return backgroundImage.color; }
        set { backgroundImage.color = value; }
    }

    #endregion

    /// <summary>
    /// Only direct children carrying a UIView are collected; deeper views belong to their own
    /// parents. Subclasses here declare their own Awake and call base.Awake from it.
    /// </summary>
    protected void Awake()
    {
        backgroundImage = GetComponent<Image>();

        // 获取所有子 UIView
        for (int i = 0; i < transform.childCount; i++)
        {
            UIView subview = transform.GetChild(i).GetComponent<UIView>();
            if (subview != null)
            {
                subviews.Add(subview);
            }
        }

        if (transform.parent != null)
        {
            parent = transform.parent.GetComponent<UIView>();
        }

        transition = gameObject.GetComponent<UITransition>();

        // Runs last, once subviews, parent and transition are set.
        RegisterUIViewDelegate();
    }

    /// <summary>
    /// Instantiates the prefab named after T through PrefabManager and returns its T component; for
    /// example, Create&lt;DieView&gt;() asks for prefab "DieView".
    /// </summary>
    public static T Create<T>()
    {
        return PrefabManager.New(typeof(T).Name).GetComponent<T>();
    }

    /// <summary>
    /// Uses a fixed 0.5 s. Without a transition, the GameObject is activated and both callbacks
    /// fire synchronously. With one, they wait until the transition calls complete.
    /// </summary>
    public void Show(UIViewDelegate transitionComplete = null)
    {
        if (transition != null)
        {
            transition.Show(0.5f, (() =>
            {
                if (transitionComplete != null)
                {
                    transitionComplete(this);
                }

                if (didShowDelegate != null)
                {
                    didShowDelegate(this);
                }
            }));
        }
        else
        {
            gameObject.SetActive(true);

            if (transitionComplete != null)
            {
                transitionComplete(this);
            }

            if (didShowDelegate != null)
            {
                didShowDelegate(this);
            }
        }
    }

    /// <summary>
    /// Same as the overload above, but the caller picks the duration.
    /// </summary>
    public void Show(float duration, UIViewDelegate transitionComplete = null)
    {
        if (transition != null)
        {
            transition.Show(duration, (() =>
            {
                if (transitionComplete != null)
                {
                    transitionComplete(this);
                }

                if (didShowDelegate != null)
                {
                    didShowDelegate(this);
                }
            }));
        }
        else
        {
            gameObject.SetActive(true);

            if (transitionComplete != null)
            {
                transitionComplete(this);
            }

            if (didShowDelegate != null)
            {
                didShowDelegate(this);
            }
        }
    }

    /// <summary>
    /// Hides instantly even when a transition exists, then fires the callback and didHideDelegate.
    /// </summary>
    public void Hide(UIViewDelegate transitionComplete = null)
    {
        gameObject.SetActive(false);
        if (transitionComplete != null)
        {
            transitionComplete(this);
        }

        if (didHideDelegate != null)
        {
            didHideDelegate(this);
        }
    }

    /// <summary>
    /// Unlike the overload without duration, this never fires didHideDelegate, in either branch.
    /// </summary>
    public void Hide(float duration, UIViewDelegate transitionComplete = null)
    {
        if (transition != null)
        {
            transition.Hide(duration, () =>
            {
                if (transitionComplete != null)
                {
                    transitionComplete(this);
                }
            });
        }
        else
        {
            gameObject.SetActive(false);
            if (transitionComplete != null)
            {
                transitionComplete(this);
            }
        }
    }

    // 添加自身到另一个 View
    public void AddToSuperview(UIView superview)
    {
        // AddSubview also fires willAddToSuperviewDelegate and calls Show, so via this method both
        // happen twice for the view.
        if (willAddToSuperviewDelegate != null)
        {
            willAddToSuperviewDelegate(this);
        }
        superview.AddSubview(this);
        Show();
    }

    public void AddSubview(UIView subview)
    {
        if (subview.willAddToSuperviewDelegate != null)
        {
            subview.willAddToSuperviewDelegate(subview);
        }
        // Passing false keeps the prefab's local layout values under the new parent.
        subview.transform.SetParent(transform, false);
        // Appended last, so it becomes the first candidate for GetLastActiveView.
        subviews.Add(subview);
        subview.Show();
        subview.parent = this;
    }

    /// <summary>
    /// Logs an error when the view is not listed, but destroys its GameObject either way.
    /// </summary>
    public void RemoveSubview(UIView subview)
    {
        if (subviews.Contains(subview))
        {
            subviews.Remove(subview);
        }
        else
        {
            Debug.LogError("队列中没有这个 subview !!");
        }

        Destroy(subview.gameObject);
    }
   
    /// <summary>
    /// With a transition, removal and didRemoveFromSuperviewDelegate wait for the 0.5 s hide to
    /// complete. Without one, the view is deactivated and destroyed at once, and
    /// didRemoveFromSuperviewDelegate is not fired.
    /// </summary>
    public void RemoveFromSuperview()
    {
        if (willRemoveFromSuperviewDelegate != null)
        {
            willRemoveFromSuperviewDelegate(this);
        }

        if (transition != null)
        {
            transition.Hide(0.5f, ()=>{

                parent.RemoveSubview(this);

                if (didRemoveFromSuperviewDelegate != null)
                {
                    didRemoveFromSuperviewDelegate(this);
                }
            });
        }
        else
        {
            gameObject.SetActive(false);
            parent.RemoveSubview(this);
        }
    }

    // 删除最后一层视图
    public void RemoveLastView()
    {
        // When no subview is active, GetLastActiveView returns this, so this view removes itself.
        UIView lastView = GetLastActiveView();

        if (lastView != null)
        {
            lastView.RemoveFromSuperview();
        }
    }
    // 捕获 Escape 事件
    public void Escape()
    {
        // A view with an escape delegate handles Escape itself, and others are removed. The
        // delegate receives the view Escape was called on.
        UIView lastView = GetLastActiveView();

        if (lastView != null)
        {
            if (lastView.didEscapeClickDelegate != null)
            {
                lastView.didEscapeClickDelegate(this);
            }
            else
            {
                lastView.RemoveFromSuperview();
            }
        }
    }

    /// <summary> 获取最上层的，可以操作的视图</summary>
    public UIView GetLastActiveView()
    {
        // Walks subviews from last to first and recurses into the first with activeSelf set,
        // returning this when none is active. For example, with [A, B] where B is inactive and A
        // has an active child C, the result is C.
        if (subviews.Count != 0)
        {
            // 倒序
            for (int i = subviews.Count - 1; i >= 0; i--)
            {
                var view = subviews[i];
                if (view.gameObject.activeSelf)
                {
                    return view.subviews.Count == 0 ? view : view.GetLastActiveView();
                }
            }
        }

        return this;
    }

    /// <summary>sortingOrder 越大越上层</summary>
    public void SetOrderInLayer(int layerNum)
    {
        // A Canvas and a UIRaycaster are added together when missing, so the view sorts at its own
        // order and still receives raycasts.
        Canvas canvas = GetComponent<Canvas>();

        if (canvas == null)
        {
            canvas = gameObject.AddComponent<Canvas>();
            gameObject.AddComponent<UIRaycaster>();
        }

        // A nested canvas keeps its parent's order unless it overrides the sorting.
        canvas.overrideSorting = true;
        canvas.sortingOrder = layerNum;
    }

    #region 子物体视图操作（目前用不到）

    public void ExchangeSubviewIndex(int from, int to)
    {

    }

    public void InsetSubview(UIView subview, int siblingIndex)
    {

    }

    public void InsetSubviewAboveOther(UIView subview, UIView aboveSubview)
    {

    }

    public void InsetSubviewBlowOther(UIView subview, UIView blowSubview)
    {

    }

    public void BringSubviewToFront(UIView subview)
    {

    }

    public void SendSubviewToBack(UIView subview)
    {

    }

    #endregion

    // 动画 --------------------------------------------------

    public void RegisterTransition<T>() where T : UITransition
    {
        // Adds a new T and registers this view on it; later Show and Hide use it instead of the
        // transition found in Awake.
        transition = (UITransition)(gameObject.AddComponent<T>()); 
        transition.Register(this);
    }

    /// <summary>
    /// Hook called at the end of Awake; subclasses attach their delegates here.
    /// </summary>
    public virtual void RegisterUIViewDelegate()
    {

    }
}
