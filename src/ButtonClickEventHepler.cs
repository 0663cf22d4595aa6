/*
 * Gives an NGUI object a press-scale effect and a click handler that calls the given delegate, if
 * any, then plays the button click sound.
 */
using UnityEngine;

public class ButtonClickEventHepler
{
    public static void AddClick(GameObject go, UIEventListener.VoidDelegate _delegate)
    {
        var comp = go.AddComponent<UIButtonScale>();
        comp.hover = new Vector3(1f, 1f, 1f);
        comp.pressed = new Vector3(0.9f, 0.9f, 0.9f);

        
        UIEventListener.Get(go).onClick = delegate (GameObject obj)
        {
            if (_delegate != null)
                _delegate(obj);
            //播放按键的按钮音效
            SoundManager.Instance.Play("Audio/ButtonClick");
        };
    }



}
