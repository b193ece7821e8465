using UnityEngine;
using UnityEngine.UI;

public class SetCanvas : MonoBehaviour
{
    void Start()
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

    }
}
