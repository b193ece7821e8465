/*
 * Connects the shop view's buttons to purchases: item packs are paid for in SaveData.Diamond,
 * token packs go to Purchaser as store product IDs, and a video button shows an ad. Each diamond
 * purchase checks the balance, spends it, adds uses to the matching item count, then refreshes the
 * main view's item display, found through UIManager, and the shop's diamond label. Closing removes
 * the shop from UIManager instead of switching views.
 */
using UnityEngine;

public class NewShopViewHandler : UIHandler
{

    //商店界面
    UINewShopView View;

    //构造方法
    public NewShopViewHandler(UIBase component):base(component){
        View = (UINewShopView)component;

        View.OnClickAtk1 = BuyAtk1;

        View.OnClickAtk3 = BuyAtk3;

        View.OnClickMove1 = BuyMove1;

        View.OnClickMove3 = BuyMove3;

        View.OnClickPr1 = BuyPr1;

        View.OnClickPr3 = BuyPr3;

        View.OnClickVideo = WatchVideo;

        View.OnClick100 = Buy100;

        View.OnClick600 = Buy600;

        View.OnClick1200 = Buy1200;

        View.OnClick3600 = Buy3600;

        View.OnClick6200 = Buy6200;

        View.OnClick15000 = Buy15000;

        View.OnClickCloseShop = CloseShop;

    }


    /// <summary>
    /// Single packs cost 100 diamonds and triple packs cost 240, so buying three singles at 300
    /// costs 60 more. The check uses &gt;=, so a balance of exactly 100 buys one.
    /// </summary>
    void BuyAtk1() {
        if (SaveData.Instance.Diamond>=100)
        {
            MonoSingleton<AudioManager>.Instance.PlaySound(AudioType.Auto);
            SaveData.Instance.Diamond = SaveData.Instance.Diamond - 100;
            SaveData.Instance.AddAtkTime = SaveData.Instance.AddAtkTime+1;
            // UIManager.GetUI<UIMainView> must return the main view here; it stays loaded under
            // the shop because MainViewHandler opens the shop without closing itself.
            MonoSingleton<UIManager>.Instance.GetUI<UIMainView>().FreshItem();

            View.ShowDiamond();
        }
    }

    void BuyAtk3() {
        if (SaveData.Instance.Diamond >= 240)
        {
            MonoSingleton<AudioManager>.Instance.PlaySound(AudioType.Auto);
            SaveData.Instance.Diamond = SaveData.Instance.Diamond - 240;
            SaveData.Instance.AddAtkTime = SaveData.Instance.AddAtkTime + 3;
            MonoSingleton<UIManager>.Instance.GetUI<UIMainView>().FreshItem();

            View.ShowDiamond();
        }
    }
    /// <summary>
    /// Move packs add to AddSpeedTime, the count that DoubleMove spends.
    /// </summary>
    void BuyMove1() {

        if (SaveData.Instance.Diamond >= 100)
        {
            MonoSingleton<AudioManager>.Instance.PlaySound(AudioType.Auto);
            SaveData.Instance.Diamond = SaveData.Instance.Diamond - 100;
            SaveData.Instance.AddSpeedTime = SaveData.Instance.AddSpeedTime + 1;
            MonoSingleton<UIManager>.Instance.GetUI<UIMainView>().FreshItem();

            View.ShowDiamond();
        }
    }
    void BuyMove3()
    {
        if (SaveData.Instance.Diamond >= 240)
        {
            MonoSingleton<AudioManager>.Instance.PlaySound(AudioType.Auto);
            SaveData.Instance.Diamond = SaveData.Instance.Diamond - 240;
            SaveData.Instance.AddSpeedTime = SaveData.Instance.AddSpeedTime + 3;
            MonoSingleton<UIManager>.Instance.GetUI<UIMainView>().FreshItem();

            View.ShowDiamond();
        }
    }
    /// <summary>
    /// PR packs add to AddBombTime, the count that DoublePR spends.
    /// </summary>
    void BuyPr1() {

        if (SaveData.Instance.Diamond >= 100)
        {
            MonoSingleton<AudioManager>.Instance.PlaySound(AudioType.Auto);
            SaveData.Instance.Diamond = SaveData.Instance.Diamond - 100;
            SaveData.Instance.AddBombTime = SaveData.Instance.AddBombTime + 1;
            MonoSingleton<UIManager>.Instance.GetUI<UIMainView>().FreshItem();

            View.ShowDiamond();
        }

    }
    void BuyPr3()
    {

        if (SaveData.Instance.Diamond >= 240)
        {
            MonoSingleton<AudioManager>.Instance.PlaySound(AudioType.Auto);
            SaveData.Instance.Diamond = SaveData.Instance.Diamond - 240;
            SaveData.Instance.AddBombTime = SaveData.Instance.AddBombTime + 3;
            MonoSingleton<UIManager>.Instance.GetUI<UIMainView>().FreshItem();

            View.ShowDiamond();
        }
    }
    void WatchVideo()
    {
        MonoSingleton<AudioManager>.Instance.PlaySound(AudioType.Click);
        // The tag 20 is stored in GameManager.ProductName before the ad is shown, in the same way
        // as the main view's video buttons.
        MonoSingleton<GameManager>.Instance.ProductName = "20";

        GoogleMobileAdsScript.Instance.ShowAds();


    }
    /// <summary>
    /// Token buttons only start a store purchase for the given product ID; no diamonds change in
    /// this handler.
    /// </summary>
    void Buy100()
    {
        MonoSingleton<AudioManager>.Instance.PlaySound(AudioType.Auto);
        MonoSingleton<Purchaser>.Instance.BuyProductID("idie_token");

    }
    void Buy600()
    {
        MonoSingleton<AudioManager>.Instance.PlaySound(AudioType.Auto);
        MonoSingleton<Purchaser>.Instance.BuyProductID("token_4.99");

    }
    void Buy1200()
    {
        MonoSingleton<AudioManager>.Instance.PlaySound(AudioType.Auto);
        MonoSingleton<Purchaser>.Instance.BuyProductID("token_9.99");

    }
    void Buy3600()
    {
        MonoSingleton<AudioManager>.Instance.PlaySound(AudioType.Auto);
        MonoSingleton<Purchaser>.Instance.BuyProductID("tekon_29.99");

    }
    void Buy6200()
    {
        MonoSingleton<AudioManager>.Instance.PlaySound(AudioType.Auto);
        MonoSingleton<Purchaser>.Instance.BuyProductID("token_49.99");

    }
    void Buy15000()
    {
        MonoSingleton<AudioManager>.Instance.PlaySound(AudioType.Auto);
        MonoSingleton<Purchaser>.Instance.BuyProductID("token_99.99");

    }
    void CloseShop()
    {
        MonoSingleton<AudioManager>.Instance.PlaySound(AudioType.Auto);
        // Uses RemoveUI rather than ChangeUI, since the main view underneath was never closed.
        MonoSingleton<UIManager>.Instance.RemoveUI("NewShopView");
    }

}
