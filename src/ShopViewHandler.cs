/*
 * Handles a shop view: close returns to MainView and sets the time scale to 1, the watch button
 * shows an ad, and named item buttons trade diamonds for boost uses.
 */
using UnityEngine;


public class ShopViewHandler : UIHandler
{
    UIShopView View;
    public ShopViewHandler(UIBase component) : base(component)
    {
        View = (UIShopView)component;
        View.OnClickCloseView = CloseView;
        View.OnClickBuyProduct = BuyProduct;
        View.OnClickWatch = WatchVideo;
        View.OnClickWithBuyNumName = BuyNumByName;
        View.OnClickWithProductName = BuyProductByName;

    }

    void CloseView()
    {
        View.ChangeUI("MainView", true);

        Time.timeScale = 1f;
    }

    void BuyProduct()
    {
        // Only logs the name of the currently selected UI object.
        Debug.LogError(UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name);
    }

    void BuyProductByName(string name)
    {


    }

    void BuyNumByName(string name)
    {

        switch (name)
        {
            case "Atk":
                
                // Each item needs strictly more than 200 diamonds, so a balance of exactly 200 is
                // refused. A buy spends 200 and adds one use, and the log line runs either way.
                // Unknown names fall to default and do nothing.
                if (SaveData.Instance.Diamond>200)
                {
                    SaveData.Instance.Diamond -= 200;
                    SaveData.Instance.AddAtkTime++;

                    // The main view is found as a sibling named UI_MainView under this view's
                    // parent rather than through UIManager.
                    View.transform.parent.Find("UI_MainView").GetComponent<UIMainView>().FreshItem();
                }
                Debug.LogError("atk");
                break;
            case "Move":
                
                if (SaveData.Instance.Diamond > 200)
                {
                    SaveData.Instance.Diamond -= 200;
                    SaveData.Instance.AddSpeedTime++;

                    View.transform.parent.Find("UI_MainView").GetComponent<UIMainView>().FreshItem();
                }
                Debug.LogError("move");
                break;
            case "PR":
                
                if (SaveData.Instance.Diamond > 200)
                {
                    SaveData.Instance.Diamond -= 200;
                    SaveData.Instance.AddBombTime++;

                    View.transform.parent.Find("UI_MainView").GetComponent<UIMainView>().FreshItem();
                }

                Debug.LogError("pr");
                break;
            default:
                break;
        }

    }

    void WatchVideo()
    {
        GoogleMobileAdsScript.Instance.ShowAds();
    }

}
