/*
 * Handles the subscription screen: subscribe and restore go to Purchaser, two buttons open
 * external pages, close returns to the main view, and Yes grants a reward bundle and hides the
 * award page.
 */
using UnityEngine;


public class SubsViewHandler : UIHandler
{
    UISubsView View;
    public SubsViewHandler(UIBase component) : base(component)
    {
        View = (UISubsView)component;
        View.OnClickSubs = ClickSubs;
        View.OnClickRestore = ClickRestore;
        View.OnClickPrivacy = ClickPrivacy;
        View.OnClickIterms = ClickIterms;
        View.OnClickClose = ClickClose;

        View.OnClickYes = Yes;
    }

    void ClickSubs()
    {
        Debug.LogError("点击订阅");

        MonoSingleton<Purchaser>.Instance.BuyProductID("001S");
    }

    void ClickRestore()
    {
        Debug.LogError("恢复购买");

        MonoSingleton<Purchaser>.Instance.RestorePurchases();
    }

    void ClickPrivacy()
    {
        Debug.LogError("点击privacy");

        Application.OpenURL("https://docs.example/brickgame/privacy.html");
    }

    void ClickIterms()
    {
        Debug.LogError("点击Iterms");

        Application.OpenURL("https://docs.example/brickgame/terms.html");
    }

    void ClickClose()
    {
        Debug.LogError("点击关闭按钮");

        

        MonoSingleton<UIManager>.Instance.RemoveUI("SubsView");

        // SubsView is removed first. If UIManager still has a main view, it is reactivated and its
        // items and gold are refreshed; only when none exists is MainView shown anew.
        if (MonoSingleton<UIManager>.Instance.GetUI<UIMainView>())
        {
            MonoSingleton<UIManager>.Instance.GetUI<UIMainView>().gameObject.SetActive(true);

            MonoSingleton<UIManager>.Instance.GetUI<UIMainView>().FreshItem();
            MonoSingleton<UIManager>.Instance.GetUI<UIMainView>().ChangeGoldShow();
        }
        else
        {
            MonoSingleton<UIManager>.Instance.ShowUI("MainView");
        }



    }

    void Yes()
    {

        // Yes grants 10000 coins and 5 uses of each boost, and stamps LastGetDiamondTime with the
        // local current time.
        SaveData.Instance.Coins += 10000;

        SaveData.Instance.AddAtkTime += 5;

        SaveData.Instance.AddSpeedTime += 5;

        SaveData.Instance.AddBombTime += 5;

        SaveData.Instance.LastGetDiamondTime = System.DateTime.Now;

        View.AwardPage.SetActive(false);
    }

}
