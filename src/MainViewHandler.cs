/*
 * Turns the main game screen's button callbacks into game actions: the constructor assigns one
 * method to each view callback, and most of those methods read and write the shared SaveData and
 * GameManager singletons before asking the view to redraw the affected labels. Upgrades spend
 * Coins using one capped doubling cost, item buttons spend stored use counts, and NBomb lowers the
 * grade of active cubes. The settings buttons swap paired on/off buttons while setting audio,
 * vibration and auto flags. Coroutines are started on the view, since the handler itself is not a
 * MonoBehaviour.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.Purchasing;


public class MainViewHandler : UIHandler
{

    //主界面 
    public UIMainView View;

    //炸弹数字引用
    int number3 = 3;
    

    /// <summary>
    /// number3 and number1 are the grade thresholds used by NBombFunction: cubes above number3 lose
    /// 30 percent, and cubes above number1 up to number3 lose exactly number1.
    /// </summary>
    int number1 = 1;
    //射线相同的障碍物引用
    List<GameObject> RayObj = new List<GameObject>();

    //构造方法
    public MainViewHandler(UIBase component):base(component) {
        //获取component的引用，相当于view的引用
        View = (UIMainView)component;

        //订阅事件
        View.OnClickSubsFunc = SubsFunction;

        //订阅炸弹升级方法
        View.OnClickBombUpFunc = BombUpFunction;

        //订阅射线方法
        View.OnClickRayFunc = RayFunction;

        // 订阅升级方法
        View.OnClickLevelFunc = LevelUpFunction;

        // 订阅金币升级方法
        View.OnClickCoinsFunc = CoinsUpFunction;

        //订阅Atk方法
        View.OnClickDoubleAtkFunc = DoubleAtk;

        //订阅速度方法
        View.OnClickDoubleMoveFunc = DoubleMove;

        //订阅清除方法
        View.OnClickDoublePRFunc = DoublePR;

        //订阅关闭广告方法
        View.OnClickCloseAd = CloseAd;

        //订阅关闭界面方法
        View.OnClickCloseView = CloseView;

        //订阅打开商店方法
        View.OnClickShop = Shop;

        //订阅炸弹方法
        View.OnClickNBomb = NBombFunction;

        //订阅帮助方法
        View.OnClickHelp = Help;

        //订阅打开自动发射方法
        View.OnClickAutoOff = AutoOff;

        //订阅关闭自动发射方法
        View.OnClickAutoOn = AutoOn;

        //订阅打开音乐方法
        View.OnClickMusicOn = MusicOn;


        //订阅关闭音乐方法
        View.OnClickMusicOff = MusicOff;

        //订阅打开震动方法
        View.OnClickShockOn = ShockOn;

        //订阅关闭震动方法
        View.OnClickShockOff = ShockOff;

        //订阅关闭设置面板方法
        View.OnClickCloseOption = CloseOption;

        //订阅看视频方法
        View.OnClickWatchVideo1 = WatchVideo1;

        //订阅看视频2方法
        View.OnClickWatchVideo2 = WatchVideo2;

        //订阅看视频3方法
        View.OnClickWatchVideo3 = WatchVideo3;

        // Lets the player pay diamonds to cut the NBomb cooldown; see ReduceNBombCd.
        View.OnClickReduceNbombCd = ReduceNBombCd;

        //订阅关注方法
        View.OnClickMore = More;

        //订阅打开广告方法
        View.OnClickOpenAd = OpenAd;

        //订阅会员方法
        View.OnClickVip = Vip;
     
    }

    //订阅方法函数
    void SubsFunction() {

        Debug.LogError("订阅方法");

        MonoSingleton<AudioManager>.Instance.PlaySound(AudioType.Click);

        // Starts a store purchase of the 001S product through Purchaser; this method does not wait
        // on the result and changes no SaveData itself.
        MonoSingleton<Purchaser>.Instance.BuyProductID("001S");


    }

    //全屏炸弹方法函数
    void NBombFunction() {

        // The bomb is locked until SaveData.NowLevel reaches 3, and GameManager.CanNBomb must also
        // be set; if either check fails, the method returns with no sound, shake or change.
        if (SaveData.Instance.NowLevel<3)
        {
            return;
        }

        if (!MonoSingleton<GameManager>.Instance.CanNBomb)
        {
            return;
        }

        Debug.LogError("震动方法");

        // Jumps the tween with id MainCamShake to position 0 and plays it; the device vibrates
        // only when pVibrate is set.
        DG.Tweening.DOTween.Goto("MainCamShake", 0, true);
        MonoSingleton<AudioManager>.Instance.PlaySound(AudioType.Bomb);
        if (SaveData.Instance.pVibrate)
        {
            Handheld.Vibrate();
        }
        
        

        // Walks GameManager.EnemyList by index and touches only objects named Cube; each of those
        // needs a Text on its first child and an AddGrade component.
        for (int i = 0; i < MonoSingleton<GameManager>.Instance.EnemyList.Count; i++)
        {
            if (MonoSingleton<GameManager>.Instance.EnemyList[i].name=="Cube")
            {
                Text gradeText = MonoSingleton<GameManager>.Instance.EnemyList[i].transform.GetChild(0).GetComponent<Text>();
                int grade = MonoSingleton<GameManager>.Instance.EnemyList[i].transform.GetComponent<AddGrade>().NowGrade;

                // Large cubes lose 30 percent of their grade, rounded down by the int cast: grade
                // 100 loses 30 and becomes 70, and the 30 removed is added to TotalScore.
                if (grade>number3)
                {
                    if (MonoSingleton<GameManager>.Instance.EnemyList[i].activeSelf)
                    {

                        int shouldcut = (int)(grade*0.3f);

                        MonoSingleton<GameManager>.Instance.EnemyList[i].transform.GetComponent<AddGrade>().NowGrade = grade-shouldcut;
                        MonoSingleton<GameManager>.Instance.EnemyList[i].transform.GetComponent<AddGrade>().StartChangeSprite();


                        // The label abbreviates large grades: 14000 shows as 14k by integer
                        // division, 8642 shows as 8.6k with one decimal, and 999 or less shows in
                        // full.
                        if (grade-shouldcut>9999)
                        {
                            gradeText.text = ((grade - shouldcut)/1000).ToString()+"k";
                        }
                        else if (grade - shouldcut > 999 && grade - shouldcut <= 9999)
                        {
                            gradeText.text = ((grade - shouldcut) / 1000f).ToString("f1") + "k";
                        }
                        else
                        {
                            gradeText.text = (grade- shouldcut).ToString();
                        }

                        //记录总分
                        MonoSingleton<GameManager>.Instance.TotalScore = MonoSingleton<GameManager>.Instance.TotalScore+shouldcut ;

                    }
                    

                }
                else
                {
                    // Grades 2 and 3 lose exactly number1, so grade 3 becomes 2. A grade of 1 or
                    // less is left as it is, and this branch adds nothing to TotalScore.
                    if (MonoSingleton<GameManager>.Instance.EnemyList[i].activeSelf)
                    {
                        if (grade>number1)
                        {
                            int shouldcut = number1;

                            MonoSingleton<GameManager>.Instance.EnemyList[i].transform.GetComponent<AddGrade>().NowGrade = grade - shouldcut;
                            gradeText.text = (grade  - shouldcut).ToString();

                            if (grade - shouldcut <= 0)
                            {

                                MonoSingleton<GameManager>.Instance.EnemyList[i].SetActive(false);
                                MonoSingleton<GameManager>.Instance.EnemyList.Remove(MonoSingleton<GameManager>.Instance.EnemyList[i]);

                                SaveData.Instance.TotalDestoryCube++;
                            }
                        }
                        

                    }
                }
            }
            
        }


        //出图
        View.StartIeNBomb();
    }


    /// <summary>
    /// Starting from the last entry of View.Grid, finds the first grid object with any active
    /// child. It hides every active child there, adds each child's label value to TotalScore,
    /// removes the child from EnemyList and returns, so at most one grid object is cleared per
    /// call.
    /// </summary>
    void ClearFunction() {

        Debug.LogError("清除方法");

        for (int i = View.Grid.Length - 1; i >= 0; i--)
        {
            for (int j = 0; j < View.Grid[i].transform.childCount; j++)
            {
                if (View.Grid[i].transform.GetChild(j).gameObject.activeSelf)
                {
                    for (int k = 0; k < View.Grid[i].transform.childCount; k++)
                    {
                        if (View.Grid[i].transform.GetChild(k).gameObject.activeSelf)
                        {
                            var _num = View.Grid[i].transform.GetChild(k).GetChild(0).GetComponent<Text>();
                            // The label is read with int.Parse, so it must hold a plain integer,
                            // not an abbreviated value such as 8.6k.
                            MonoSingleton<GameManager>.Instance.TotalScore += int.Parse(_num.text);
                            View.Grid[i].transform.GetChild(k).gameObject.SetActive(false);


                            MonoSingleton<GameManager>.Instance.EnemyList.Remove(View.Grid[i].transform.GetChild(k).gameObject);
                        }
                    }

                    return;
                }
            }

        }
    }


    //加球方法函数
    void AddFunction()
    {
        Debug.LogError("加球方法");

        // The handler is not a MonoBehaviour, so the LineLaunch coroutine has to run on the view.
        View.StartCoroutine(View.LineLaunch());
    }


    //rayfunction
    void RayFunction() {

        Debug.LogError("射线方法");

        float _needMoney;

        // Upgrade cost is 10 times 2 to the power of the current level, capped at level 7: level 0
        // costs 10, level 3 costs 80, and level 7 or higher costs 1280. The ball, bomb and coin
        // upgrades use the same formula.
        if (SaveData.Instance.RayLevel <= 7)
        {
            _needMoney = Mathf.Pow(2, SaveData.Instance.RayLevel) * 10;
        }
        else
        {
            _needMoney = Mathf.Pow(2, 7) * 10;
        }
        

        // If Coins are short, the click does nothing. Otherwise the cost is taken before the level
        // is raised, and both the gold display and the cost labels are refreshed to match.
        if (SaveData.Instance.Coins >= _needMoney)
        {
            MonoSingleton<AudioManager>.Instance.PlaySound(AudioType.LevelUp);
            SaveData.Instance.Coins = SaveData.Instance.Coins - _needMoney;
            SaveData.Instance.RayLevel++;
            View.text_RayLevel.text = SaveData.Instance.RayLevel.ToString();

            View.ChangeGoldShow();

            View.FreshCostText();

            Debug.LogError(SaveData.Instance.RayLevel);
        }
    }

    //LevelUp
    void LevelUpFunction() {

        float _needMoney;

        // Same capped doubling cost as RayFunction, keyed on BallLevel.
        if (SaveData.Instance.BallLevel <= 7)
        {
            _needMoney = Mathf.Pow(2, SaveData.Instance.BallLevel) * 10;
        }
        else
        {
            _needMoney = Mathf.Pow(2, 7) * 10;
        }
        

        if (SaveData.Instance.Coins >= _needMoney)
        {
            SaveData.Instance.Coins = SaveData.Instance.Coins - _needMoney;

            // The ball count stops at 25. From there, each level raises the attack to twice the
            // old BallLevel instead of adding a ball.
            if (SaveData.Instance.BallInt >= 25)
            {
                SaveData.Instance.BallInt = 25;
                MonoSingleton<GameManager>.Instance.ballAtk = SaveData.Instance.BallLevel * 2;
            }
            else
            {
                SaveData.Instance.BallInt++;
                // A new ball is fired right away only when the view already holds balls; otherwise
                // the extra ball is only counted in BallInt.
                if (View.BallList.Count>0)
                {
                    View.StartCoroutine(View.ShotOneBall());
                    Debug.LogError("执行了吗");
                }
            }

            MonoSingleton<AudioManager>.Instance.PlaySound(AudioType.LevelUp);

            // BallLevel rises after the attack is set, so at BallInt 25 and BallLevel 10 the
            // attack becomes 20 and the level becomes 11.
            SaveData.Instance.BallLevel++;
            View.text_BallLevel.text = SaveData.Instance.BallLevel.ToString();

            View.FreshCostText();

            View.ChangeGoldShow();
            View.FreshBallInt();

            Debug.LogError(SaveData.Instance.BallLevel);
        }
    }
    //BombUp
    void BombUpFunction()
    {
        float _needMoney;

        // Cost follows the same capped doubling as RayFunction, keyed on BombLevel.
        if (SaveData.Instance.BombLevel <= 7)
        {
            _needMoney = Mathf.Pow(2, SaveData.Instance.BombLevel) * 10;
        }
        else
        {
            _needMoney = Mathf.Pow(2, 7) * 10;
        }
        

        if (SaveData.Instance.Coins >= _needMoney)
        {
            MonoSingleton<AudioManager>.Instance.PlaySound(AudioType.LevelUp);
            SaveData.Instance.Coins = SaveData.Instance.Coins - _needMoney;

            SaveData.Instance.BombLevel++;
            View.text_BombLevel.text = SaveData.Instance.BombLevel.ToString();

            View.FreshCostText();

            View.ChangeGoldShow();

            Debug.LogError(SaveData.Instance.BombLevel);
        }
    }
    //CoinsUp
    void CoinsUpFunction()
    {
        float _needMoney;

        // Cost is keyed on CoinsLevel; at CoinsLevel 5 it is 320 coins.
        if (SaveData.Instance.CoinsLevel <= 7)
        {
            _needMoney = Mathf.Pow(2, SaveData.Instance.CoinsLevel) * 10;
        }
        else
        {
            _needMoney = Mathf.Pow(2, 7) * 10;
        }
        

        if (SaveData.Instance.Coins >= _needMoney)
        {
            MonoSingleton<AudioManager>.Instance.PlaySound(AudioType.LevelUp);
            SaveData.Instance.Coins = SaveData.Instance.Coins - _needMoney;

            SaveData.Instance.CoinsLevel++;
            View.text_CoinsUpLevel.text = SaveData.Instance.CoinsLevel.ToString();

            View.ChangeGoldShow();

            View.FreshCostText();

            Debug.LogError(SaveData.Instance.CoinsLevel);
        }
    }

    void DoubleAtk() {
        // A use needs both GameManager.CanDoubleAtk and a stored AddAtkTime above 0. The view then
        // runs the boost, and one use is spent.
        if (MonoSingleton<GameManager>.Instance.CanDoubleAtk&&SaveData.Instance.AddAtkTime>0)
        {

            MonoSingleton<AudioManager>.Instance.PlaySound(AudioType.Use);

            View.StartieDoubleAtk();

            SaveData.Instance.AddAtkTime--;
            // Only this item writes its count label directly before FreshItem; the move and PR
            // items rely on FreshItem alone.
            View.text_AddAtkTime.text = SaveData.Instance.AddAtkTime.ToString();

            View.FreshItem();

        }

    }

    void DoubleMove() {
        // Same pattern as DoubleAtk, spending one AddSpeedTime.
        if (MonoSingleton<GameManager>.Instance.CanDoubleMove && SaveData.Instance.AddSpeedTime > 0)
        {

            MonoSingleton<AudioManager>.Instance.PlaySound(AudioType.Use);

            View.StartDoubleMove();

            SaveData.Instance.AddSpeedTime--;

            View.FreshItem();
        }
    }

    void DoublePR() {

        // Same pattern, spending one AddBombTime for the PR boost.
        if(MonoSingleton<GameManager>.Instance.CanDoublePR&&SaveData.Instance.AddBombTime>0)
        {
            MonoSingleton<AudioManager>.Instance.PlaySound(AudioType.Use);

            View.StartDoublePr();

            SaveData.Instance.AddBombTime--;

            View.FreshItem();
        }
    }

    void CloseAd()
    {
        // View.Video must have a child named CoverImage, since Find returns null when none exists.
        GameObject cover = View.Video.transform.Find("CoverImage").gameObject;

        if (cover.activeSelf)
        {
            cover.SetActive(false);

            // ReduceForce runs only when the cover was showing, so repeated clicks do not apply it
            // twice. The TV-off object and the open button are then shown, and the close button is
            // hidden.
            View.ReduceForce();
        }

        View.TvOffObj.SetActive(true);
        View.btn_OpenAd.gameObject.SetActive(true);
        View.btn_CloseAd.gameObject.SetActive(false);

    }

    void OpenAd()
    {
        GameObject cover = View.Video.transform.Find("CoverImage").gameObject;

        if (!cover.activeSelf)
        {
            cover.SetActive(true);
        }

        // Unlike CloseAd, RecoverForce runs on every call, even when the cover was already
        // visible.
        View.RecoverForce();

        View.TvOffObj.SetActive(false);
        View.btn_OpenAd.gameObject.SetActive(false);
        View.btn_CloseAd.gameObject.SetActive(true);


    }

    void CloseView() {

        MonoSingleton<AudioManager>.Instance.PlaySound(AudioType.Auto);

        // CloseView here opens OptionsPanel rather than switching views; GameManager.ShowInisAd
        // runs first.
        MonoSingleton<GameManager>.Instance.ShowInisAd();


        View.OptionsPanel.SetActive(true);
    }

    void Shop()
    {
        MonoSingleton<AudioManager>.Instance.PlaySound(AudioType.Auto);

        MonoSingleton<GameManager>.Instance.ShowInisAd();
        // ChangeUI is called without closeSelf, so the main view stays active under the shop,
        // which UIBase.Show moves to the last sibling.
        View.ChangeUI("NewShopView");
    }

    void Help() {
        MonoSingleton<AudioManager>.Instance.PlaySound(AudioType.Auto);
        // The main view is left open; HelpViewHandler's close returns to MainView and sets the
        // time scale to 1.
        View.ChangeUI("HelpView");
    }

    /// <summary>
    /// Each settings pair swaps which of its two buttons is visible. AutoOn shows the off button
    /// and sets GameManager.AutoOff to true, and AutoOff does the reverse.
    /// </summary>
    void AutoOn()
    {
        MonoSingleton<AudioManager>.Instance.PlaySound(AudioType.Auto);
        View.btn_OffAuto.gameObject.SetActive(true);
        View.btn_OnAuto.gameObject.SetActive(false);

        MonoSingleton<GameManager>.Instance.AutoOff = true;
    }

    void AutoOff()
    {
        MonoSingleton<AudioManager>.Instance.PlaySound(AudioType.Auto);
        View.btn_OffAuto.gameObject.SetActive(false);
        View.btn_OnAuto.gameObject.SetActive(true);

        MonoSingleton<GameManager>.Instance.AutoOff =false;
    }

    void MusicOn()
    {
        MonoSingleton<AudioManager>.Instance.PlaySound(AudioType.Auto);
        // MusicOn mutes both background music and effects, and MusicOff unmutes both; in each case
        // the click sound is requested before the mute changes.
        MonoSingleton<AudioManager>.Instance.MuteBgm(true);
        MonoSingleton<AudioManager>.Instance.MuteEffect(true);
        View.btn_MusicOff.gameObject.SetActive(true);
        View.btn_MusicOn.gameObject.SetActive(false);
    }

    void MusicOff()
    {
        MonoSingleton<AudioManager>.Instance.PlaySound(AudioType.Auto);
        MonoSingleton<AudioManager>.Instance.MuteBgm(false);
        MonoSingleton<AudioManager>.Instance.MuteEffect(false);
        View.btn_MusicOn.gameObject.SetActive(true);
        View.btn_MusicOff.gameObject.SetActive(false);
    }

    void ShockOn()
    {
        MonoSingleton<AudioManager>.Instance.PlaySound(AudioType.Auto);
        // ShockOn stores pVibrate as false and ShockOff stores it as true; NBombFunction reads
        // this flag before vibrating.
        SaveData.Instance.pVibrate = false;

        

        View.btn_ShockOff.gameObject.SetActive(true);
        View.btn_ShockOn.gameObject.SetActive(false);
    }

    void ShockOff()
    {
        MonoSingleton<AudioManager>.Instance.PlaySound(AudioType.Auto);
        SaveData.Instance.pVibrate = true;
        View.btn_ShockOff.gameObject.SetActive(false);
        View.btn_ShockOn.gameObject.SetActive(true);
    }

    void CloseOption()
    {
        MonoSingleton<AudioManager>.Instance.PlaySound(AudioType.Auto);
        View.OptionsPanel.gameObject.SetActive(false);
    }

    void WatchVideo1()
    {
        MonoSingleton<AudioManager>.Instance.PlaySound(AudioType.Click);
        // Each video button stores an item tag in GameManager.ProductName before ShowAds, so the
        // tag is already in place when the ad is shown: Atk here, and Move and PR in the next two.
        MonoSingleton<GameManager>.Instance.ProductName = "Atk";

        Debug.LogError("看视频1");

        GoogleMobileAdsScript.Instance.ShowAds();

    }

    void WatchVideo2()
    {
        MonoSingleton<AudioManager>.Instance.PlaySound(AudioType.Click);
        MonoSingleton<GameManager>.Instance.ProductName = "Move";

        Debug.LogError("看视频2");

        GoogleMobileAdsScript.Instance.ShowAds();

    }
    void WatchVideo3()
    {
        MonoSingleton<AudioManager>.Instance.PlaySound(AudioType.Click);
        MonoSingleton<GameManager>.Instance.ProductName = "PR";

        Debug.LogError("看视频3");

        GoogleMobileAdsScript.Instance.ShowAds();

    }

    //减少Nbomb的Cd
    void ReduceNBombCd()
    {

        // Needs the cooldown label to read something other than Can Use and more than 100
        // diamonds. If both hold, 100 are spent, UseNbombTime is set to a fixed constant DateTime,
        // and the view restarts its NBomb routine.
        if (View.text_NBombCd.text != "Can Use"&&SaveData.Instance.Diamond>100)
        {
            SaveData.Instance.Diamond = SaveData.Instance.Diamond - 100;
            SaveData.Instance.UseNbombTime = new System.DateTime(2018, 7,5);
            View.NewIeNBomb();
        }

    }

    //more
    void More()
    {
        MonoSingleton<AudioManager>.Instance.PlaySound(AudioType.Auto);

        Debug.LogError("more");
        // Opens an external page through Application.OpenURL.
        Application.OpenURL("https://www.facebook.com/ExampleGamePage");

    }

    void Vip() {
        // Opens SubsView without closing the main view; SubsViewHandler's close later refreshes
        // this view.
        View.ChangeUI("SubsView");
    }

}
