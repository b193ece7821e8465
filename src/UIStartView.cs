/*
 * Loads the Main scene asynchronously with activation held back. Each frame it moves a fill bar
 * and percentage text toward the load progress. Activation is released only once nowProcess
 * reaches 100, and nowProcess rises by at most one step per frame.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using DG.Tweening;

public class UIStartView : UIBase
{
    private AsyncOperation _async;

    public Image processBar;

    public Text rate;

    private int displayProgress;
    private int toProgress;

    private string path;

    private int nowProcess;

    private float value;

    private void Awake()
    {
    }

    IEnumerator LoadAssets()
    {
        yield return _async;
    }

    IEnumerator Start()
    {
        yield return StartCoroutine(LoadScene());
    }

    private void SetLoadingPercentage(float progress)
    {
        rate.text = progress.ToString() + "%";
        processBar.fillAmount = progress / 100;
    }

    void Update()
    {
        if (_async == null)
        {
            processBar.fillAmount += 0.005f;
            value = processBar.fillAmount;
            return;
        }

        int tempprocess;

        // While activation is held back, the reported progress stops at 0.9, so that point counts
        // as fully loaded.
        if (_async.progress < 0.9f)
        {
            tempprocess = (int) (_async.progress * 100);
        }
        else
        {
            tempprocess = 100;
        }

        if (nowProcess < tempprocess)
        {
            nowProcess++;
        }

        // Scales progress into the part of the bar left after the initial creep: value 0.2 and
        // nowProcess 50 give 0.5 × 0.8 + 0.2 = 0.6.
        processBar.fillAmount = (nowProcess / 100f) * (1 - value) / 1 + value;
        rate.text = (processBar.fillAmount * 100f) + "%";

        if (nowProcess == 100)
        {
            _async.allowSceneActivation = true;
        }
    }

    IEnumerator LoadScene()
    {
        _async = SceneManager.LoadSceneAsync("Main");
        _async.allowSceneActivation = false;
        yield return _async;
    }

    public void ShowProgressBar(int id)
    {
        if (_async == null)
        {
            StartCoroutine("LoadScene");
        }
    }

}
