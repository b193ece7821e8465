/*
 * Handles the select screen: a level is picked by button, the music and vibration toggles are
 * driven by each button's label text, and close returns to MainView with the time scale set back
 * to 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectViewHandler : UIHandler
{

    UISelectView View;
    public SelectViewHandler(UIBase component) : base(component)
    {
        View = (UISelectView)component;

        View.OnClickMusic = MusicOnOrOff;

        View.OnClickShake = ShakeOnOrOff;

        View.OnClickCloseView = CloseView;

        
    }
    
    void ClickItem() {
        GameObject clickobj = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;


        Debug.LogError(clickobj.transform.parent.name);

        // The level number is read from the name of the clicked button's parent, so parents must
        // be named with plain integers such as 3.
        int level =int.Parse(clickobj.transform.parent.name);

        MonoSingleton<GameManager>.Instance.SelectLevel = level;

        View.ChangeUI("MainView", true);
    }

    void MusicOnOrOff() {

        // The label holds the state: on becomes off and mutes background music, and off becomes on
        // and unmutes it. Any other text leaves both unchanged.
        if (View.btn_Music.transform.GetChild(0).GetComponent<Text>().text=="on")
        {
            View.btn_Music.transform.GetChild(0).GetComponent<Text>().text = "off";
            MonoSingleton<AudioManager>.Instance.MuteBgm(true);
        }
        else if(View.btn_Music.transform.GetChild(0).GetComponent<Text>().text == "off")
        {
            View.btn_Music.transform.GetChild(0).GetComponent<Text>().text = "on";
            MonoSingleton<AudioManager>.Instance.MuteBgm(false);
        }

    }

    void ShakeOnOrOff() {
        if (View.btn_Shake.transform.GetChild(0).GetComponent<Text>().text == "on")
        {
            View.btn_Shake.transform.GetChild(0).GetComponent<Text>().text = "off";
            SaveData.Instance.pVibrate = false;
        }
        else if (View.btn_Shake.transform.GetChild(0).GetComponent<Text>().text == "off")
        {
            View.btn_Shake.transform.GetChild(0).GetComponent<Text>().text = "on";
            SaveData.Instance.pVibrate = true;
            // Turning vibration on vibrates the device once straight away.
            Handheld.Vibrate();
        }
    }

    void CloseView() {
        View.ChangeUI("MainView", true);

        Time.timeScale = 1f;
        Debug.LogError(Time.timeScale);
    }

}
