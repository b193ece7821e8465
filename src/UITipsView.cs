/*
 * Offers going to the shop, watching a video or closing. Start wires each of the three buttons to
 * its own delegate, and those delegates must be set before the first click.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Tip界面，弹窗提示观看视频或者商店界面
/// </summary>
public class UITipsView : UIBase
{
    public Button btn_GoShopping;
    public Button btn_WatchVideo;
    public Button btn_CloseView;

    public OrderCallback OnClickGoShopping;
    public OrderCallback OnClickWatchVideo;
    public OrderCallback OnClickCloseView;
    
    void Start()
    {
        // Each handler calls only its delegate; the view closes nothing by itself.
        btn_GoShopping.onClick.AddListener(GoShopping);
        btn_WatchVideo.onClick.AddListener(Watch);
        btn_CloseView.onClick.AddListener(CloseView);
    }

    void Watch()
    {
        OnClickWatchVideo();
    }

    void GoShopping()
    {
        OnClickGoShopping();
    }
    void CloseView()
    {
        OnClickCloseView();
    }

}
