/*
 * Test handler whose view callback closes the view; Print only writes a log line.
 */
using UnityEngine;

public class TestViewHandler : UIHandler
{

    public UITestView View;

    public TestViewHandler(UIBase component):base(component)
    {
        View = (UITestView)component;
        View.CallBackOnclick = Test;
    }

    void Test()
    {
        View.Close();
    }

    public void Print()
    {
        Debug.Log("TestView");
    }
}
