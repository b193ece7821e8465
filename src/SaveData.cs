/*
 * Holds every persisted game setting and progress value in one object, loaded lazily from the save
 * file through IOHelper the first time Instance is read. GetDefaultSaveData supplies the starting
 * values that SaveManager writes when no file exists yet, and callers such as Purchaser change
 * Instance in memory until SaveManager.Save writes it back.
 */
using System;
using UnityEngine;

//note:所有需要序列化的类都需要增加该属性
[SerializeField]
public class SaveData {
    #region 静态成员
    /// <summary>
    /// 实例
    /// </summary>
    private static SaveData instance;

    #endregion
    /// <summary>
    /// 实例
    /// </summary>
    public static SaveData Instance
    {
        // If GetData returns something that is not a SaveData, the cast yields null, so Instance
        // returns null and loading is tried again on the next read.
        get
        {
            if (instance == null)
                instance = IOHelper.GetData(GameDefines.SAVEDATA_FILENAME, typeof(SaveData)) as SaveData;

            return instance;
        }
    }



    #region 属性
    /// <summary>
    /// 是否静音
    /// </summary>
    public bool MuteBgm { get; set; }
    public bool MuteEffect { get; set; }
    public float BgmVolume { get; set; }
    public float EffectVolume { get; set; }

    /// <summary>
    /// Set to true by Purchaser when the subscription product is bought.
    /// </summary>
    public bool HaveBuy { get; set; }

    public int NowLevel { get; set; }
    public int BallLevel { get; set; }
    public int CoinsLevel { get; set; }
    public int RayLevel { get; set; }
    public int BombLevel { get; set; }


    public float Coins { get; set; }
    /// <summary>
    /// Increased by Purchaser by the diamond count of each purchased pack.
    /// </summary>
    public int Diamond { get; set; }
    public int BallInt { get; set; }

    public int AddAtkTime { get; set; }
    public int AddSpeedTime { get; set; }
    public int AddBombTime { get; set; }

    public int TotalDestoryCube { get; set; }

    public bool pVibrate { get; set; }
    public bool RemoveAd { get; set; }




    public int BallAtk { get; set; }
    public int BallHp { get; set; }

    public int BallAtkLevel { get; set; }
    public int BallHpLevel { get; set; }

    /// <summary>
    /// This value and UseNbombTime are plain fields rather than properties.
    /// </summary>
    public DateTime LastGetDiamondTime;
    public int RayCost{ get; set; }
    public int BombCost { get; set; }
    public int CoinGetCost { get; set; }
    public int BallLevelCost { get; set; }
    public DateTime UseNbombTime;

    #endregion

    /// <summary>
    /// 获取默认的存档数据
    /// </summary>
    /// <returns></returns>
    public static SaveData GetDefaultSaveData()
    {
        // Builds a fresh record with default values: the level counters start at 1, each of the
        // four costs at 100, and each of the three timed boosts at 3.
        SaveData data = new SaveData();
        data.MuteBgm = false;
        data.MuteEffect = false;
        data.BgmVolume = 1;
        data.EffectVolume = 1;

        data.HaveBuy = false;

        data.NowLevel = 1;
        data.BallLevel = 1;
        data.CoinsLevel = 1;
        data.RayLevel = 1;
        data.BombLevel = 1;

        data.Coins = 0;
        data.Diamond = 0;
        data.BallInt = 1;

        data.AddAtkTime = 3;
        data.AddSpeedTime = 3;
        data.AddBombTime = 3;

        data.TotalDestoryCube = 0;

        data.pVibrate = true;
        data.RemoveAd = false;

        // Both timestamps start at the same fixed date instead of DateTime.MinValue.
        data.LastGetDiamondTime = new DateTime(2018, 7, 5);
        data.UseNbombTime = new DateTime(2018, 7, 5);



        data.BallAtk = 1;
        data.BallHp = 5;


        data.BallAtkLevel = 1;
        data.BallHpLevel = 1;


        data.RayCost = 100;
        data.BombCost = 100;
        data.CoinGetCost = 100;
        data.BallLevelCost = 100;

        return data;
    }
}
