using UnityEngine;
using UnityEngine.UI;

public class CanvasController : MonoBehaviour
{

    private void Awake()
    {
        float Send = 16 / 9f;
        float Mine = (float)Screen.height / (float)Screen.width;
        if (Mine > Send)
        {
            transform.GetComponent<CanvasScaler>().matchWidthOrHeight = 0;
        }
        else
        {
            transform.GetComponent<CanvasScaler>().matchWidthOrHeight = 1;
        }

        if (!GameManager.Instance.Show)
        {
            UIManager.Instance.ShowUI("MainView");
        }
        else
        {
            if (SaveData.Instance.HaveBuy)
            {
                UIManager.Instance.ShowUI("MainView");
            }
            else
            {
                UIManager.Instance.ShowUI("SubsView");
            }
        }

    }

    private void Update()
    {
    }
}
