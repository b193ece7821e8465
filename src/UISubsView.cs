/*
 * Subscription view that checks whether a daily award is due, picks a caption, then passes its six
 * buttons to delegates. Close is hidden and the trial caption shown when GameManager.Instance.Show
 * is set and GetUI finds no main view; otherwise the other caption appears.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System;

public class UISubsView : UIBase
{
    public Button btn_Subs;
    public Button btn_Restore;
    public Button btn_Privacy;
    public Button btn_Iterms;
    public Button btn_Close;
    public Button btn_Yes;
    public GameObject AwardPage;

    public OrderCallback OnClickSubs;
    public OrderCallback OnClickRestore;
    public OrderCallback OnClickPrivacy;
    public OrderCallback OnClickIterms;
    public OrderCallback OnClickClose;
    public OrderCallback OnClickYes;

    public GameObject TryText;

    public GameObject PerText;
    
    void Start()
    {
        // Runs before the listeners are added, so the award page can already be open when the
        // buttons start responding.
        ComputeGetDailyDiamond();
        if (GameManager.Instance.Show&&!UIManager.Instance.GetUI<UIMainView>())
        {
            btn_Close.gameObject.SetActive(false);
            TryText.SetActive(true);
        }else{
            PerText.SetActive(true);
        }
        btn_Subs.onClick.AddListener(SubsFunction);
        btn_Restore.onClick.AddListener(RestoreFunction);
        btn_Privacy.onClick.AddListener(PrivacyFunction);
        btn_Iterms.onClick.AddListener(ItermsFunction);
        btn_Close.onClick.AddListener(CloseFunction);
        btn_Yes.onClick.AddListener(YesFunction);
    }

    void SubsFunction()
    {
        OnClickSubs();
    }

    void RestoreFunction()
    {
        OnClickRestore();
    }

    void PrivacyFunction()
    {
        OnClickPrivacy();
    }

    void ItermsFunction()
    {
        OnClickIterms();
    }

    void CloseFunction()
    {
        OnClickClose();
    }

    void YesFunction()
    {
        OnClickYes();
        
    }

    private void ComputeGetDailyDiamond()
    {
        if (SaveData.Instance.HaveBuy)
        {
            DateTime nowTime = DateTime.Now;
            // Either test alone opens the page. For example, a last claim on day 365 of one year
            // with today on day 1 of the next fails the day test but passes the year test.
            if (nowTime.DayOfYear > SaveData.Instance.LastGetDiamondTime.DayOfYear
                || nowTime.Year > SaveData.Instance.LastGetDiamondTime.Year)
            {
                Debug.LogError("这是第一次登陆");
                AwardPage.SetActive(true);
            }
        }
    }
}
