/*
 * Connects the tips view's buttons to actions: closing returns to the main view, shopping opens
 * the shop view, and watching shows an ad.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class TipsViewHandler : UIHandler
{
    UITipsView View = null;
    public TipsViewHandler ( UIBase component ) : base ( component )
    {
        View = ( UITipsView )component;
        View.OnClickCloseView = CloseView;
        View.OnClickGoShopping = GoShopping;
        View.OnClickWatchVideo = WatchVideo;
    }

    void WatchVideo ()
    {
        GoogleMobileAdsScript.Instance.ShowAds ();
    }
    void CloseView ()
    {
        // Resets time to normal speed before returning to the main view.
        Time.timeScale = 1;
        View.ChangeUI ( "MainView", true );
    }

    void GoShopping ()
    {
        View.ChangeUI ( "ShopView", true );
    }
}
