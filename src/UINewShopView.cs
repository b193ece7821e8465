using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Each button only forwards to the OrderCallback of the same name, invoked without a null check,
/// so the owner must assign every callback before its button can be clicked.
/// </summary>
public class UINewShopView : UIBase
{

    public Button btn_Atk1; //+1攻击
    public Button btn_Atk3; //攻击最大化
    public Button btn_Move1; //+1路径
    public Button btn_Move3; //路径最大化
    public Button btn_Pr1; //+1穿透
    public Button btn_Pr3; //穿透能力最大化
    public Button btn_Video; //广告
    public Button btn_100; //买100
    public Button btn_600; //买600
    public Button btn_1200;//买1200
    public Button btn_3600;//买3600
    public Button btn_6200;//买6200
    public Button btn_15000;//买15000
    public Button btn_CloseShop;//关闭按钮
    public Text text_ShowDiamond;//显示钻石数量
    public OrderCallback OnClickAtk1;//攻击+1的按钮
    public OrderCallback OnClickAtk3;//攻击满级按钮
    public OrderCallback OnClickMove1;//路径长度+1的按钮
    public OrderCallback OnClickMove3;//路径长度满级按钮
    public OrderCallback OnClickPr1;//穿透能力+1的按钮
    public OrderCallback OnClickPr3;//穿透能力满级的按钮
    public OrderCallback OnClickVideo;
    public OrderCallback OnClick100;
    public OrderCallback OnClick600;
    public OrderCallback OnClick1200;
    public OrderCallback OnClick3600;
    public OrderCallback OnClick6200;
    public OrderCallback OnClick15000;
    //关闭商店
    public OrderCallback OnClickCloseShop;


    /// <summary>
    /// Listeners are added once per object; callbacks are read at click time, so the owner may
    /// assign them after Start has run.
    /// </summary>
    void Start()
    {
        //监听button的点击事件
        btn_Atk1.onClick.AddListener(BuyAtk1);
        btn_Atk3.onClick.AddListener(BuyAtk3);
        btn_Move1.onClick.AddListener(BuyMove1);
        btn_Move3.onClick.AddListener(BuyMove3);
        btn_Pr1.onClick.AddListener(BuyPr1);
        btn_Pr3.onClick.AddListener(BuyPr3);
        btn_Video.onClick.AddListener(WatchVideo);
        btn_100.onClick.AddListener(Buy100);
        btn_600.onClick.AddListener(Buy600);
        btn_1200.onClick.AddListener(Buy1200);
        btn_3600.onClick.AddListener(Buy3600);
        btn_6200.onClick.AddListener(Buy6200);
        btn_15000.onClick.AddListener(Buy15000);
        btn_CloseShop.onClick.AddListener(CloseShop);
        // The diamond count is drawn here; a video reward or a credited pack redraws it while
        // the shop is open.
        ShowDiamond();
    }

    /// <summary>
    /// 购买+1攻击
    /// </summary>
    void BuyAtk1()
    {
        OnClickAtk1();
    }

    /// <summary>
    /// 购买直接满攻击
    /// </summary>
    void BuyAtk3()
    {
        OnClickAtk3();
    }

    /// <summary>
    /// 购买+1路径长度
    /// </summary>
    void BuyMove1()
    {
        OnClickMove1();
    }

    /// <summary>
    /// 购买直接满路径长度
    /// </summary>
    void BuyMove3()
    {
        OnClickMove3();
    }

    /// <summary>
    /// 购买+1穿透能力
    /// </summary>
    void BuyPr1()
    {
        OnClickPr1();
    }
    
    /// <summary>
    /// 购买满穿透能力
    /// </summary>
    void BuyPr3()
    {
        OnClickPr3();
    }
    
    /// <summary>
    /// 观看广告
    /// </summary>
    void WatchVideo()
    {
        OnClickVideo();
    }
    
    /// <summary>
    /// 购买100的钻石
    /// </summary>
    void Buy100()
    {
        OnClick100();
    }
    
    /// <summary>
    /// 购买600的钻石
    /// </summary>
    void Buy600()
    {
        OnClick600();
    }

    void Buy1200()
    {
        OnClick1200();
    }

    void Buy3600()
    {
        OnClick3600();
    }
    
    void Buy6200()
    {
        OnClick6200();
    }

    void Buy15000()
    {
        OnClick15000();
    }

    void CloseShop()
    {
        OnClickCloseShop();
    }

    /// <summary>
    /// Public so the owner can redraw the count after each purchase or reward changes the diamond
    /// total.
    /// </summary>
    public void ShowDiamond()
    {
        //当前拥有的钻石数量
        text_ShowDiamond.text = SaveData.Instance.Diamond.ToString();
    }
}
