/*
 * Shows the saved ball level and destroyed-cube total, and passes music, shake and close clicks to
 * delegates wired in Start.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System;
using DG.Tweening;

public class UISelectView : UIBase
{
    public GameObject Content;
    public Button btn_Music;
    public Button btn_Shake;
    public Button btn_Close;
    public Text ShowLevelText;
    public Text SHowDestoryText;
    public OrderCallback OnClickItemClick;
    public OrderCallback OnClickMusic;
    public OrderCallback OnClickShake;
    public OrderCallback OnClickCloseView;
    private int target = default;
    /// <summary>
    /// Runs on every enable, so both texts refresh each time the view is shown again, not only
    /// once.
    /// </summary>
    private void OnEnable()
    {
        ShowLevelText.text = SaveData.Instance.BallLevel.ToString();
        SHowDestoryText.text = SaveData.Instance.TotalDestoryCube.ToString();
    }

    void Start()
    {
        btn_Music.onClick.AddListener(MusicOnOrOff);
        btn_Shake.onClick.AddListener(ShakeOnOrOff);
        btn_Close.onClick.AddListener(CloseView);
    }

    //点击装饰球
    private void ClickItem()
    {
        OnClickItemClick();
    }

    //音乐开关
    private void MusicOnOrOff()
    {
        OnClickMusic();
    }

    //震动开关
    private void ShakeOnOrOff()
    {
        OnClickShake();
    }
    //点击按钮 关闭选择界面
    private void CloseView()
    {
        OnClickCloseView();
    }

    private void ComputeGetDailyDiamond()
    {
        DateTime nowTime = DateTime.Now;
        // Adds 200 diamonds when a purchase is recorded and today's day-of-year number is larger
        // than that of LastGetDiamondTime; for example, a last claim on day 40 and today being day
        // 41 credits 200.
        if (SaveData.Instance.HaveBuy && nowTime.DayOfYear > SaveData.Instance.LastGetDiamondTime.DayOfYear)
        {
            Debug.LogError("这是第一次登陆");
            SaveData.Instance.Diamond += 200;
        }
    }


}
