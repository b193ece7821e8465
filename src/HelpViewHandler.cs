/*
 * Wires the help view's close button so it switches back to MainView, closes the help view and
 * sets the time scale back to 1.
 */
using UnityEngine;

public class HelpViewHandler :  UIHandler
{
    public UIHelpView View;
    public HelpViewHandler(UIBase component) : base(component)
    {

        View = (UIHelpView)component;

        View.OnClickCloseView = CloseView;
    }

    void CloseView()
    {
        View.ChangeUI("MainView", true);

        Time.timeScale = 1f;
    }
}
