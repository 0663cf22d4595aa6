/*
 * Store panel for two products, a monthly id and a "forever" id. Start hides both buy buttons,
 * wires the quit, buy and restore clicks, and then fetches the product list. It shows a buy button
 * only after filling in that product's price and description, and only when PlayerPrefs holds no
 * purchase flag for it. Successful purchases write 1 under the product id, hide the matching
 * button and mark the player VIP in GameView. The static HasPurchase, RmoveAd and Vip checks read
 * those same flags.
 */
using Ricimi;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using JalnoTor.Unity;

public class PurchaseView : MonoBehaviour
{
    public GameObject quitButton;
    public GameObject montylyButton;
    public GameObject yearButton;
    public GameObject resotreButton;

    public Text montyPriceText;
    public Text yearPriceText;

    public Text montyDesText;
    public Text yearDesText;

    /// <summary>
    /// Set only by the fetch callback. The buy buttons stay hidden until that callback has assigned
    /// this list, so the click handlers can iterate it.
    /// </summary>
    List<LFProduct> productsList;

    /// <summary>
    /// These ids are also the PlayerPrefs keys for the purchase flags.
    /// </summary>
    public static string monthlyId="sku_monthly";
    public static string yearId="sku_forever";

    void Start()
    {
        montylyButton.SetActive(false);
        yearButton.SetActive(false);

        ButtonClickHelper.AddClickEvent(quitButton, delegate (GameObject go) {
            gameObject.SetActive(false);
        });

        ButtonClickHelper.AddClickEvent(montylyButton, MonthlyClick);

        ButtonClickHelper.AddClickEvent(yearButton, YearClick);

        ButtonClickHelper.AddClickEvent(resotreButton, RestorePurchase);

        LF.InAppPurchase.FetchProducts("147", delegate (List<LFProduct> products)
        {
            productsList = products;
            foreach (LFProduct prod in products)
            {
                if (prod.identifier == monthlyId)
                {
                    montyPriceText.text = prod.priceLocal;
                    montyDesText.text = prod.description;
                    if (!HasPurchase(monthlyId))
                    {
                        montylyButton.SetActive(true);
                    }
                }
                else if (prod.identifier == yearId)
                {
                    yearPriceText.text = prod.priceLocal;
                    yearDesText.text = prod.description;
                    if (!HasPurchase(yearId))
                    {
                        yearButton.SetActive(true);
                    }
                }
            }
        }, delegate (string errorMsg)
        {
            Debug.Log(errorMsg);
        });


        // The key is written before the restore call. The automatic restore therefore runs at most
        // once while the saved preferences last, even if the restore fails.
        if (PlayerPrefs.GetInt("isNotFirstLaunch",0) != 1)
        {
            PlayerPrefs.SetInt("isNotFirstLaunch", 1);
            RestorePurchase(null);
        }
    }

    void RestorePurchase(GameObject obj) {
        // A true result hides the monthly button and marks VIP but writes no PlayerPrefs flag, so
        // HasPurchase(monthlyId) keeps its stored value.
        LFHelper.CheckVip((bool monthly) => {
            if (monthly)
            {
                montylyButton.SetActive(false);
                GameView.Instance.IsVip(true);
            }
        });

        LF.InAppPurchase.RestorePruchased(delegate (List<string> productIds)
        {
            foreach (string productId in productIds)
            {
                // Among restored ids, only the yearly one sets its flag and hides the banner. The
                // success tip shows whenever this callback runs, whatever ids it returns.
                if (productId == yearId)
                {
                    PlayerPrefs.SetInt(yearId, 1);
                    yearButton.SetActive(false);
                    GameView.Instance.IsVip(true);
                    LFHelper.HideBanner();
                }
            }
            GameView.Instance.ShowTips("Restore success", 1f, 55, null);
        }, delegate (string errorMsg)
        {
            Debug.Log(errorMsg);
        });
    }


    void MonthlyClick(GameObject obj)
    {
        string type = string.Empty;
        // The type comes from the fetched entry with the matching id. If no entry matches, type
        // stays empty when it is passed to Buy.
        foreach (LFProduct prod in productsList)
        {
            if (monthlyId.Equals(prod.identifier))
            {
                type = prod.type;
                break;
            }
        }
        LF.InAppPurchase.Buy(monthlyId, type, delegate () {
            PlayerPrefs.SetInt(monthlyId, 1);
            montylyButton.SetActive(false);
            GameView.Instance.IsVip(true);
            GameView.Instance.ShowTips("Thank you for the purchase！", 1f, 55, null);
        }, null);
    }

    void YearClick(GameObject obj)
    {
        string type=string.Empty;
        foreach (LFProduct prod in productsList)
        {
            if (yearId.Equals(prod.identifier))
            {
                type = prod.type;
                break;
            }
        }
        LF.InAppPurchase.Buy(yearId,type, delegate () {
            PlayerPrefs.SetInt(yearId, 1);
            yearButton.SetActive(false);
            GameView.Instance.IsVip(true);
            GameView.Instance.ShowTips("Thank you for the purchase！", 1f, 55, null);
            LFHelper.HideBanner();
        }, null);
    }

    public static bool HasPurchase(string pId)
    {
        // Any stored value other than 1 counts as not purchased, including the default 0 for a
        // missing key.
        if (PlayerPrefs.GetInt(pId, 0)==1)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Ad removal depends only on the yearly flag, while Vip accepts either flag.
    /// </summary>
    public static bool RmoveAd()
    {
        if (HasPurchase(yearId))
        {
            return true;
        }
        return false;
    }

    public static bool Vip()
    {
        if (HasPurchase(yearId) || HasPurchase(monthlyId))
        {
            return true;
        }
        return false;
    }
}
