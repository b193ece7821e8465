/*
 * Passes each click on its single button to the CallBackOnclick delegate, which must be set.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UITestView : UIBase
{
    public Button btn;

    public OrderCallback CallBackOnclick;
    
    void Start()
    {

        btn.onClick.AddListener(Test);

    }

    void Test()
    {
        CallBackOnclick();
    }

}
