/*
 * Runs the special pickups on a grid of blocks, and the GameObject's name picks the role. An
 * AddBall pickup grants one more ball. A BombBall loses one grade per ball collision and at zero
 * blasts the 3x3 cells around it. RayBall and ShuRayBall triggers sweep their row or column.
 * Blasts and sweeps lower each Cube's AddGrade grade by a level-scaled damage, destroy cubes at
 * zero or below for coins, and set off any other pickup they reach, so one hit can chain across
 * the board. Grid positions come from the numeric names of a pickup's parent (column) and
 * grandparent (row), and GameManager.Instance.gameObjects is indexed [row, column].
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class AddBall : MonoBehaviour
{
    string Name;
    /// <summary>
    /// Set while this pickup's blast or sweep is running. Bomb, Ray and ShuRay skip any pickup
    /// whose flag is set, so a cascade cannot fire the same pickup twice. Ray and ShuRay clear it
    /// when done, while a bomb keeps it until it is destroyed.
    /// </summary>
    public bool HaveBoom;
    /// <summary>
    /// Remaining hits for a BombBall, set to 3 in Start; ReduceBomb lowers it by one per hit.
    /// </summary>
    public int NowGrade;
    /// <summary>
    /// Cubes hit by this ray pickup's first sweep. Every destroy path removes a cube from the list
    /// of each pickup in GameManager.Instance.RayList, and Update destroys the pickup when its list
    /// is empty.
    /// </summary>
    public List<GameObject> SendList;

    GameObject firedPickup;

    /// <summary>
    /// True until Ray or ShuRay first finishes. Only that first sweep creates SendList and adds
    /// cubes to it; later sweeps still deal damage but leave the list alone.
    /// </summary>
    public bool FirstIn = true;

    void Start()
    {
        // The object's name decides its role here and in both collision handlers, so renaming a
        // pickup changes its behaviour.
        if (transform.name=="BombBall")
        {
            NowGrade = 3;
        }
    }

    /// <summary>
    /// Consumes pickup g for one extra ball. The saved ball count goes up, the UIMainView four
    /// levels up the hierarchy launches one ball and refreshes its counter, and g leaves EnemyList
    /// before being destroyed. Called both on a direct ball hit and when a blast or sweep reaches
    /// an AddBall pickup.
    /// </summary>
    void AddOneBall(GameObject g)
    {
        SaveData.Instance.BallInt += 1;
        g.transform.parent.parent.parent.parent.GetComponent<UIMainView>().StartCoroutine(transform.parent.parent.parent.parent.GetComponent<UIMainView>().ShotOneBall());
        g.transform.parent.parent.parent.parent.GetComponent<UIMainView>().FreshBallInt();

        GameManager.Instance.EnemyList.Remove(g);
        g.SetActive(false);
        Destroy(g);
    }

    /// <summary>
    /// A bomb reacts to a physical collision rather than a trigger, so each Ball contact costs it
    /// one grade.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (transform.name=="BombBall" && collision.transform.tag=="Ball")
        {
            ReduceBomb(transform.gameObject);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        Name = transform.name;

        if (Name=="AddBall")
        {
            if (collision.transform.tag=="Ball")
            {
                AddOneBall(transform.gameObject);
            }
        }else if (Name=="RayBall")
        {
            if (collision.transform.tag == "Ball")
            {
                Ray(transform.gameObject);
            }
        }else if (Name=="ShuRayBall")
        {
            if (collision.transform.tag == "Ball")
            {
                ShuRay(transform.gameObject);
            }
        }
    }

    /// <summary>
    /// Takes one grade from bomb g, which may be this object or a neighbouring bomb reached by a
    /// blast or sweep. Starting from 3, the first hit shows the Hp2 sprite, the second Hp1, and the
    /// third reaches 0 and calls Bomb. A neighbouring bomb caught in a blast loses only one grade,
    /// so it detonates only if it was already at 1.
    /// </summary>
    void ReduceBomb(GameObject g)
    {
        var Damage = 1;

        g.GetComponent<AddBall>().NowGrade = g.GetComponent<AddBall>().NowGrade - Damage;

        if (g.GetComponent<AddBall>().NowGrade==2)
        {
            g.GetComponent<Image>().sprite = Resources.Load<Sprite>("Prefabs/Ball/Hp2");
        }else if (g.GetComponent<AddBall>().NowGrade == 1)
        {
            g.GetComponent<Image>().sprite = Resources.Load<Sprite>("Prefabs/Ball/Hp1");
        }

        if (g.GetComponent<AddBall>().NowGrade<=0)
        {
            Bomb(g);
        }
    }

    /// <summary>
    /// Explodes bomb g. It damages or fires everything in the 3x3 block of cells around g, then
    /// plays camera shake, effect, sound and vibration and destroys g.
    /// </summary>
    void Bomb(GameObject g)
    {
        var rowName = g.transform.parent.parent.name;
        var columnName = g.transform.parent.name;

        // Bounds are clamped and the upper bounds are exclusive, so the block covers rows
        // row-1..row+1 within 0..4 and columns column-1..column+1 within 0..10. Example: row 0,
        // column 10 gives minY 0, maxY 2, minX 9, maxX 11, so rows 0-1 and columns 9-10.
        int minY = int.Parse(rowName) - 1 < 0 ? 0 : int.Parse(rowName) - 1;
        int maxY = int.Parse(rowName) + 2 > 5 ? 5 : int.Parse(rowName) + 2;

        int minX = int.Parse(columnName) - 1 < 0 ? 0 : int.Parse(columnName) - 1;
        int maxX = int.Parse(columnName) + 2 > 11 ? 11 : int.Parse(columnName) + 2;

        // Marked before the scan so that another bomb set off in this cascade skips g instead of
        // reducing it again.
        g.GetComponent<AddBall>().HaveBoom = true;

        for (int i = minY; i < maxY; i++)
        {
            for (int j = minX; j < maxX; j++)
            {
                var cell = GameManager.Instance.gameObjects[i, j];
                // Empty cells and inactive children are passed over. These include cubes hidden
                // earlier in this cascade whose deferred Destroy has not yet run.
                if (cell.transform.childCount!=0)
                {
                    if (cell.transform.GetChild(0).gameObject.activeSelf)
                    {
                        if (cell.transform.GetChild(0).name == "Cube")
                        {
                            Text ReduceNum = cell.transform.GetChild(0).GetChild(0).GetComponent<Text>();

                            #region 单独减少算法
                            int grade = cell.transform.GetChild(0).GetComponent<AddGrade>().NowGrade;

                            int damage;
                            // Damage scales with BombLevel. Above 50 it is 60% of the grade plus
                            // BombLevel; otherwise it is (10 + BombLevel)% of the grade,
                            // truncated. Example: BombLevel 20 and grade 50 give 15, leaving 35.
                            // BombLevel 60 and grade 100 give 120, leaving -20.
                            if (SaveData.Instance.BombLevel>50)
                            {
                                damage = (int)(grade * 60f / 100 + SaveData.Instance.BombLevel);
                            }
                            else
                            {
                                damage = (int)((10 + SaveData.Instance.BombLevel) * (float)grade / 100);
                            }

                            int Result;
                            // Damage of 0 or 1 still costs one grade. Example: BombLevel 20 and
                            // grade 3 give 0.9, truncated to 0, so the result is 2.
                            if (damage>1)
                            {
                                Result = grade - damage;
                            }
                            else
                            {
                                Result = grade - 1;
                            }


                            cell.transform.GetChild(0).GetComponent<AddGrade>().NowGrade = Result;
                            cell.transform.GetChild(0).GetComponent<AddGrade>().StartChangeSprite();

                            // The label switches to k above 999. 12345 shows 12k through integer
                            // division, 2500 shows 2.5k with one decimal, and 999 or less,
                            // including zero or negative results, shows the plain number.
                            if (Result > 9999)
                            {
                                ReduceNum.text = (Result / 1000).ToString() + "k";
                            }
                            else if (Result > 999 && Result <= 9999)
                            {
                                ReduceNum.text = (Result / 1000f).ToString("f1") + "k";
                            }
                            else
                            {
                                ReduceNum.text = Result.ToString();
                            }

                            #endregion

                            // A destroyed cube leaves EnemyList, is hidden at once so later scans
                            // in this cascade skip it, earns 10 + CoinsLevel coins and counts
                            // toward TotalDestoryCube. A surviving cube adds BombLevel to
                            // TotalScore instead.
                            if (Result<=0)
                            {
                                GameManager.Instance.EnemyList.Remove(cell.transform.GetChild(0).gameObject);

                                cell.transform.GetChild(0).gameObject.SetActive(false);

                                SaveData.Instance.Coins += 10 + SaveData.Instance.CoinsLevel;

                                // Removing the cube from each ray pickup's SendList lets that
                                // ray's Update destroy it once all the cubes it first swept are
                                // gone.
                                if (GameManager.Instance.RayList.Count>0)
                                {
                                    for (int u = 0; u < GameManager.Instance.RayList.Count; u++)
                                    {
                                        if (GameManager.Instance.RayList[u].GetComponent<AddBall>().SendList.Find(e=>e== cell.transform.GetChild(0).gameObject))
                                        {
                                            GameManager.Instance.RayList[u].GetComponent<AddBall>().SendList.Remove(cell.transform.GetChild(0).gameObject);
                                        }
                                    }
                                }

                                var effect = Instantiate(Resources.Load<GameObject>("Prefabs/Balk/CubeNewDes"), cell.transform.GetChild(0).position, Quaternion.identity, transform.parent);
                                effect.transform.SetParent(cell.transform.parent.parent.parent);

                                Destroy(cell.transform.GetChild(0).gameObject);

                                g.transform.parent.parent.parent.parent.GetComponent<UIMainView>().ChangeGoldShow();

                                SaveData.Instance.TotalDestoryCube++;
                            }
                            else
                            {
                                GameManager.Instance.TotalScore += SaveData.Instance.BombLevel;
                            }

                        }
                        else if (cell.transform.GetChild(0).name == "RayBall")
                        {
                            // Pickups reached by the blast fire their own effect unless their
                            // HaveBoom is set. This is what lets one bomb chain through rays,
                            // other bombs and ball pickups.
                            if (cell.transform.GetChild(0).GetComponent<AddBall>().HaveBoom == false)
                            {
                                cell.transform.GetChild(0).GetComponent<AddBall>().Ray(cell.transform.GetChild(0).gameObject);
                            }

                        }
                        else if (cell.transform.GetChild(0).name == "AddBall")
                        {
                            if (cell.transform.GetChild(0).GetComponent<AddBall>().HaveBoom == false)
                            {
                                AddOneBall(cell.transform.GetChild(0).gameObject);
                            }

                        }
                        else if (cell.transform.GetChild(0).name == "BombBall")
                        {
                            // The bomb's own cell lies inside its block, so it is excluded here.
                            if (cell.transform.GetChild(0).gameObject != gameObject)
                            {
                                if (cell.transform.GetChild(0).GetComponent<AddBall>().HaveBoom == false)
                                {
                                    ReduceBomb(cell.transform.GetChild(0).gameObject);
                                }
                            }

                        }
                        else if (cell.transform.GetChild(0).name == "ShuRayBall")
                        {
                            if (cell.transform.GetChild(0).GetComponent<AddBall>().HaveBoom == false)
                            {
                                cell.transform.GetChild(0).GetComponent<AddBall>().ShuRay(cell.transform.GetChild(0).gameObject);
                            }
                        }
                    }
                }
            }
        }

        // DOTween.Goto sends the tween with id MainCamShake to time 0 and plays it.
        DG.Tweening.DOTween.Goto("MainCamShake", 0, true);

        var obj = Instantiate(Resources.Load<GameObject>("Prefabs/Balk/BombNew"), g.transform.position, Quaternion.identity, g.transform.parent);
        MonoSingleton<AudioManager>.Instance.PlaySound(AudioType.Bomb);

        // Moved to the UIMainView level and given sibling index 4, which fixes its draw order
        // among that object's children.
        obj.transform.SetParent(g.transform.parent.parent.parent.parent);
        obj.transform.SetSiblingIndex(4);

        if (SaveData.Instance.pVibrate)
        {
            Handheld.Vibrate();
        }

        GameManager.Instance.EnemyList.Remove(g);

        // g is deactivated first because Destroy only takes effect at the end of the frame.
        g.SetActive(false);
        Destroy(g);
    }

    /// <summary>
    /// Fires a horizontal beam along pickup g's row. It damages every active cube among the row's
    /// 11 cells and fires other pickups there. The pickup is not destroyed here; it stays on the
    /// board and hits again on each later ball trigger, until Update finds SendList empty.
    /// </summary>
    void Ray(GameObject g)
    {
        // firedPickup holds the last fired pickup, and Update destroys it once SendList is empty.
        firedPickup = g;
        // Raised during the sweep so that a pickup it sets off cannot fire g back in the same
        // cascade. It is cleared at the end so the next ball can fire g again.
        g.GetComponent<AddBall>().HaveBoom = true;

        // The beam is created at x 0 and the pickup's height, moved to the UIMainView level, then
        // given local x 0 so it is centred on the row. Sibling index 4 sets its draw order.
        var obj = Instantiate(Resources.Load<GameObject>("Prefabs/Balk/Ray"), new Vector3(0, g.transform.position.y), Quaternion.identity, g.transform.parent);
        obj.transform.SetParent(g.transform.parent.parent.parent.parent);
        obj.transform.localPosition = new Vector3(0, obj.transform.localPosition.y);
        obj.transform.SetSiblingIndex(4);

        MonoSingleton<AudioManager>.Instance.PlaySound(AudioType.Ray);

        // Only the first firing builds the list. If that sweep finds no cube, the list stays empty
        // and Update destroys the pickup on the next frame.
        if (FirstIn)
        {
            SendList = new List<GameObject>();
        }


        // Columns 0..10 of the row object that holds g's cell, matching the 11 columns Bomb clamps
        // to.
        for (int i = 0; i < 11; i++)
        {
            GameObject cell = g.transform.parent.parent.GetChild(i).gameObject;
            if (cell.transform.childCount != 0)
            {
                if (cell.transform.GetChild(0).gameObject.activeSelf)
                {
                    if (cell.transform.GetChild(0).name == "Cube")
                    {
                        if (FirstIn)
                        {
                            SendList.Add(cell.transform.GetChild(0).gameObject);
                        }

                        Text ReduceNum = cell.transform.GetChild(0).GetChild(0).GetComponent<Text>();
                        int grade = cell.transform.GetChild(0).GetComponent<AddGrade>().NowGrade;

                        int damage;
                        // At RayLevel 50 or less, damage is RayLevel% of the grade; above 50 it is
                        // half the grade plus RayLevel, truncated. Example: RayLevel 30 and grade
                        // 40 give 12, leaving 28. RayLevel 60 and grade 40 give 80, leaving -40.
                        // As in Bomb, damage of 1 or less still removes one grade.
                        if (SaveData.Instance.RayLevel <= 50)
                        {
                            damage = (int)(SaveData.Instance.RayLevel * (float)grade / 100);
                        }
                        else
                        {
                            damage = (int)(grade / 2f + SaveData.Instance.RayLevel);
                        }

                        int Result;
                        if (damage > 1)
                        {
                            Result = grade - damage;
                        }
                        else
                        {
                            Result = grade - 1;
                        }


                        cell.transform.GetChild(0).GetComponent<AddGrade>().NowGrade = Result;
                        cell.transform.GetChild(0).GetComponent<AddGrade>().StartChangeSprite();

                        if (Result > 9999)
                        {
                            ReduceNum.text = (Result / 1000).ToString() + "k";
                        }
                        else if (Result > 999 && Result <= 9999)
                        {
                            ReduceNum.text = (Result / 1000f).ToString("f1") + "k";
                        }
                        else
                        {
                            ReduceNum.text = Result.ToString();
                        }


                        // Same destroy path as Bomb, except the coins are added after the cube
                        // leaves the ray lists, and a surviving cube adds RayLevel to TotalScore.
                        if (Result <= 0)
                        {
                            GameManager.Instance.EnemyList.Remove(cell.transform.GetChild(0).gameObject);

                            cell.transform.GetChild(0).gameObject.SetActive(false);

                            if (GameManager.Instance.RayList.Count > 0)
                            {
                                for (int u = 0; u < GameManager.Instance.RayList.Count; u++)
                                {
                                    if (GameManager.Instance.RayList[u].GetComponent<AddBall>().SendList.Find(e => e == cell.transform.GetChild(0).gameObject))
                                    {
                                        GameManager.Instance.RayList[u].GetComponent<AddBall>().SendList.Remove(cell.transform.GetChild(0).gameObject);
                                    }
                                }
                            }

                            var effect = Instantiate(Resources.Load<GameObject>("Prefabs/Balk/CubeNewDes"), cell.transform.GetChild(0).position, Quaternion.identity, transform.parent);
                            effect.transform.SetParent(cell.transform.parent.parent.parent);

                            Destroy(cell.transform.GetChild(0).gameObject);

                            SaveData.Instance.Coins += 10 + SaveData.Instance.CoinsLevel;

                            g.transform.parent.parent.parent.parent.GetComponent<UIMainView>().ChangeGoldShow();

                            SaveData.Instance.TotalDestoryCube++;
                        }
                        else
                        {
                            GameManager.Instance.TotalScore += SaveData.Instance.RayLevel;
                        }


                    }
                    else if (cell.transform.GetChild(0).name == "RayBall")
                    {
                        // Skips g itself, which sits in this row.
                        if (cell.transform.GetChild(0).gameObject != gameObject)
                        {
                            if (cell.transform.GetChild(0).GetComponent<AddBall>().HaveBoom == false)
                            {
                                cell.transform.GetChild(0).GetComponent<AddBall>().Ray(cell.transform.GetChild(0).gameObject);
                            }
                        }
                    }
                    else if (cell.transform.GetChild(0).name == "AddBall")
                    {
                        if (cell.transform.GetChild(0).GetComponent<AddBall>().HaveBoom == false)
                        {
                            AddOneBall(cell.transform.GetChild(0).gameObject);
                        }
                    }
                    else if (cell.transform.GetChild(0).name == "BombBall")
                    {
                        // A bomb in the row loses one grade through ReduceBomb and explodes only
                        // if that takes it to zero.
                        if (cell.transform.GetChild(0).GetComponent<AddBall>().HaveBoom == false)
                        {
                            ReduceBomb(cell.transform.GetChild(0).gameObject);
                        }
                        
                    }
                    else if (cell.transform.GetChild(0).name == "ShuRayBall")
                    {
                        if (cell.transform.GetChild(0).GetComponent<AddBall>().HaveBoom == false)
                        {
                            cell.transform.GetChild(0).GetComponent<AddBall>().ShuRay(cell.transform.GetChild(0).gameObject);
                        }
                    }
                }
            }
        }

        // Cleared after the first sweep so that later sweeps reuse SendList.
        FirstIn = false;

        g.GetComponent<AddBall>().HaveBoom = false;
    }

    /// <summary>
    /// Vertical counterpart of Ray. The beam is placed at pickup g's x, at local y 300, rotated 90
    /// degrees, and the sweep runs down g's column using the same damage, scoring and chaining
    /// rules as Ray.
    /// </summary>
    void ShuRay(GameObject g)
    {
        firedPickup = g;
        g.GetComponent<AddBall>().HaveBoom = true;

        var obj = Instantiate(Resources.Load<GameObject>("Prefabs/Balk/ShuRay"), new Vector3(g.transform.position.x, 0), Quaternion.identity, g.transform.parent);
        obj.transform.SetParent(g.transform.parent.parent.parent.parent);
        obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, 300f);
        obj.transform.eulerAngles = new Vector3(0, 0, 90);
        MonoSingleton<AudioManager>.Instance.PlaySound(AudioType.Ray);

        obj.transform.SetSiblingIndex(4);

        var row = int.Parse(g.transform.parent.parent.name);
        // The column comes from the name of g's cell, which must parse as an integer.
        var column = int.Parse(g.transform.parent.name);

        if (FirstIn)
        {
            SendList = new List<GameObject>();
        }

        // Covers rows 0..4 of gameObjects in this column; like Ray, it skips an inactive block.
        for (int i = 0; i < 5; i++)
        {
            GameObject cell = GameManager.Instance.gameObjects[i, column];
            if (cell.transform.childCount != 0 && cell.transform.GetChild(0).gameObject.activeSelf)
            {
                if (cell.transform.GetChild(0).name == "Cube")
                {
                    if (FirstIn)
                    {
                        SendList.Add(cell.transform.GetChild(0).gameObject);
                    }

                    Text ReduceNum = cell.transform.GetChild(0).GetChild(0).GetComponent<Text>();
                    int grade = cell.transform.GetChild(0).GetComponent<AddGrade>().NowGrade;

                    int damage;
                    if (SaveData.Instance.RayLevel <= 50)
                    {
                        damage = (int)(SaveData.Instance.RayLevel * (float)grade / 100);
                    }
                    else
                    {
                        damage = (int)(grade / 2f + SaveData.Instance.RayLevel);
                    }

                    int Result;
                    if (damage > 1)
                    {
                        Result = grade - damage;
                    }
                    else
                    {
                        Result = grade - 1;
                    }


                    cell.transform.GetChild(0).GetComponent<AddGrade>().NowGrade = Result;
                    cell.transform.GetChild(0).GetComponent<AddGrade>().StartChangeSprite();

                    if (Result > 9999)
                    {
                        ReduceNum.text = (Result / 1000).ToString() + "k";
                    }
                    else if (Result > 999 && Result <= 9999)
                    {
                        ReduceNum.text = (Result / 1000f).ToString("f1") + "k";
                    }
                    else
                    {
                        ReduceNum.text = Result.ToString();
                    }


                    if (Result <= 0)
                    {
                        GameManager.Instance.EnemyList.Remove(cell.transform.GetChild(0).gameObject);

                        cell.transform.GetChild(0).gameObject.SetActive(false);

                        if (GameManager.Instance.RayList.Count > 0)
                        {
                            for (int u = 0; u < GameManager.Instance.RayList.Count; u++)
                            {
                                if (GameManager.Instance.RayList[u].GetComponent<AddBall>().SendList.Find(e => e == cell.transform.GetChild(0).gameObject))
                                {
                                    GameManager.Instance.RayList[u].GetComponent<AddBall>().SendList.Remove(cell.transform.GetChild(0).gameObject);
                                }
                            }
                        }

                        var effect = Instantiate(Resources.Load<GameObject>("Prefabs/Balk/CubeNewDes"), cell.transform.GetChild(0).position, Quaternion.identity, transform.parent);
                        effect.transform.SetParent(cell.transform.parent.parent.parent);

                        Destroy(cell.transform.GetChild(0).gameObject);

                        SaveData.Instance.Coins += 10 + SaveData.Instance.CoinsLevel;

                        g.transform.parent.parent.parent.parent.GetComponent<UIMainView>().ChangeGoldShow();

                        SaveData.Instance.TotalDestoryCube++;
                    }
                    else
                    {
                        GameManager.Instance.TotalScore += SaveData.Instance.RayLevel;
                    }
                }
                else if (cell.transform.GetChild(0).name == "RayBall")
                {
                    if (cell.transform.GetChild(0).GetComponent<AddBall>().HaveBoom == false)
                    {
                        cell.transform.GetChild(0).GetComponent<AddBall>().Ray(cell.transform.GetChild(0).gameObject);
                    }
                }
                else if (cell.transform.GetChild(0).name == "AddBall")
                {
                    if (cell.transform.GetChild(0).GetComponent<AddBall>().HaveBoom == false)
                    {
                        AddOneBall(cell.transform.GetChild(0).gameObject);
                    }
                }
                else if (cell.transform.GetChild(0).name == "BombBall")
                {
                    if (cell.transform.GetChild(0).GetComponent<AddBall>().HaveBoom == false)
                    {
                        ReduceBomb(cell.transform.GetChild(0).gameObject);
                    }
                }
                else if (cell.transform.GetChild(0).name == "ShuRayBall")
                {
                    // Skips g itself in its own column.
                    if (cell.transform.GetChild(0).gameObject != gameObject)
                    {
                        if (cell.transform.GetChild(0).GetComponent<AddBall>().HaveBoom == false)
                        {
                            cell.transform.GetChild(0).GetComponent<AddBall>().ShuRay(cell.transform.GetChild(0).gameObject);
                        }
                    }
                }
            }
        }

        FirstIn = false;

        g.GetComponent<AddBall>().HaveBoom = false;
    }

    /// <summary>
    /// Runs on every pickup each frame. Once a ray pickup's SendList is empty, firedPickup, which
    /// was set when it fired, is removed from EnemyList and RayList and destroyed.
    /// </summary>
    private void Update()
    {
        if (SendList.Count==0)
        {
            GameManager.Instance.EnemyList.Remove(firedPickup);
            GameManager.Instance.RayList.Remove(firedPickup);
            Destroy(firedPickup);
        }
    }

    /// <summary>
    /// Coroutine that checks NowList once per frame and logs its count until it is empty. It then
    /// hides obj, removes it from EnemyList and RayList, destroys it and logs its name.
    /// </summary>
    System.Collections.IEnumerator WaitForClear(GameObject obj,List<GameObject> NowList)
    {
        while (true)
        {
            if (NowList.Count == 0)
            {
                obj.SetActive(false);
                GameManager.Instance.EnemyList.Remove(obj);
                GameManager.Instance.RayList.Remove(obj);
                Destroy(obj);

                // obj.name is still readable here because Destroy is deferred to the end of the
                // frame.
                Debug.LogError(obj.name);

                yield break;
            }
            else
            {
                Debug.LogError(NowList.Count);
                yield return null;
            }
        }

    }

}
