/*
 * View that only names its GameObject EffectView in Awake.
 */
using UnityEngine;
#pragma warning disable
public class EffectView : UIView
{
    private void Awake()
    {
        base.Awake();
        base.name = "EffectView";
    }
}
