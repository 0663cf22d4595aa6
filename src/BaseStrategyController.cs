/*
 * Base MonoBehaviour for the ad strategy controllers. Every hook is a virtual no-op and CanShowAd
 * defaults to true. Subclasses share currentADID for the requested ad id and localID for the
 * built-in default id.
 */
using UnityEngine;

public class BaseStrategyController : MonoBehaviour
{
    /// <summary>
    /// 必广告id
    /// </summary>
    protected string currentADID = string.Empty;
    protected string localID = string.Empty;

    private void Start()
    {
    }

    #region 外部接口
    public virtual void Init()
    {

    }
    public virtual void GetStrategy()
    {

    }

    public virtual void LoadAd()
    {

    }
    public virtual void ShowAd()
    {

    }
    public virtual void HideAd()
    {

    }
    /// <summary>
    /// 更新数据
    /// </summary>
    public virtual void UpdateCondition()
    {

    }

    /// <summary>
    /// 策略是否可以展示广告
    /// </summary>
    public virtual bool CanShowAd()
    {
        return true;
    }


    #endregion
}
