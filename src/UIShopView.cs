/*
 * Shop screen that passes each button click to a delegate, with a name string for the purchase
 * buttons. The remove-ad and three product buttons send "RemoveAd", "1", "2" or "3" through
 * OnClickWithProductName, and the three count buttons send "Atk", "Move" or "PR" through
 * OnClickWithBuyNumName. That string is the only thing those delegates receive.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class UIShopView : UIBase
{

    /// <summary>
    /// 退出按钮
    /// </summary>
    public Button btn_Close;

    /// <summary>
    /// 订阅
    /// </summary>
    public Button btn_Buy;

    /// <summary>
    /// 观看视频按钮
    /// </summary>
    public Button btn_Watch;

    /// <summary>
    /// 移除广告
    /// </summary>
    public Button btn_BuyRemoveAd;
    /// <summary>
    /// 购买商品1
    /// </summary>
    public Button btn_BuyProduct1;
    /// <summary>
    /// 购买商品2
    /// </summary>
    public Button btn_BuyProduct2;
    /// <summary>
    /// 购买商品3
    /// </summary>
    public Button btn_BuyProduct3;
    public Button btn_BuyNum1;
    public Button btn_BuyNum2;
    public Button btn_BuyNum3;

    /// <summary>
    /// 退出按钮点击器
    /// </summary>
    public OrderCallback OnClickCloseView;

    /// <summary>
    /// 订阅按钮点击器
    /// </summary>
    public OrderCallback OnClickBuyProduct;

    /// <summary>
    /// 观看视频按钮
    /// </summary>
    public OrderCallback OnClickWatch;

    /// <summary>
    /// 按钮操作
    /// </summary>
    public OrderCallbackWithParam<string> OnClickWithProductName;
    /// <summary>
    /// 按钮操作
    /// </summary>
    public OrderCallbackWithParam<string> OnClickWithBuyNumName;
    
    /// <summary>
    /// Set in Start. The click lambdas read these fields when a click happens, not when they are
    /// registered, so changing a field later changes what is sent.
    /// </summary>
    string RemoveAdName;
    string Product1Name;
    string Product2Name;
    string Product3Name;

    void Start()
    {
        RemoveAdName = "RemoveAd";
        Product1Name = "1";
        Product2Name = "2";
        Product3Name = "3";
        //监听button的点击事件
        btn_Close.onClick.AddListener(CloseView);
        btn_Buy.onClick.AddListener(BuyProduct);
        btn_Watch.onClick.AddListener(WatchVideo);
        btn_BuyRemoveAd.onClick.AddListener(() => BuyProductWithName(RemoveAdName));
        btn_BuyProduct1.onClick.AddListener(() => BuyProductWithName(Product1Name));

        btn_BuyProduct2.onClick.AddListener(() => BuyProductWithName(Product2Name));
        btn_BuyProduct3.onClick.AddListener(() => BuyProductWithName(Product3Name));
        btn_BuyNum1.onClick.AddListener(() => BuyNumWithName("Atk"));
        btn_BuyNum2.onClick.AddListener(() => BuyNumWithName("Move"));
        btn_BuyNum3.onClick.AddListener(() => BuyNumWithName("PR"));
    }

    //关闭该购买界面
    void CloseView()
    {
        OnClickCloseView();
    }

    /// <summary>
    /// 购买订阅
    /// </summary>
    void BuyProduct()
    {
        OnClickBuyProduct();
    }

    void BuyProductWithName(string name)
    {
        // OnClickWithProductName must be assigned before the first click, because it is invoked
        // directly.
        OnClickWithProductName(name);
    }
    
    /// <summary>
    /// 观看视频
    /// </summary>
    void WatchVideo()
    {
        OnClickWatch();
    }

    /// <summary>
    /// Receives "Atk", "Move" or "PR" from the count buttons wired in Start.
    /// </summary>
    void BuyNumWithName(string name)
    {
        OnClickWithBuyNumName(name);
    }
}
