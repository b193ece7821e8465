/*
 * Routes close-button clicks to OnClickCloseView, which must be assigned before a click arrives.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIHelpView : UIBase
{
    public Button btn_CloseView;
    public OrderCallback OnClickCloseView;

    void Start ()
    {
        btn_CloseView.onClick.AddListener ( CloseView );
    }

    void CloseView ()
    {
        OnClickCloseView ();
    }
}
