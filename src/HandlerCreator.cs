/*
 * Builds each view's handler at startup by reflection and registers it with UIManager under
 * HandlerName. It removes that registration when the object is destroyed.
 */
using System;
using UnityEngine;
public class HandlerCreator : MonoBehaviour
{
    //关联Handler
    public string HandlerName;
    //关联View
    public UIBase ViewComponent;
    void Awake()
    {

        if (!string.IsNullOrEmpty(HandlerName))
        {
            // The name must resolve to a class in this assembly: HandlerName MainView looks up
            // MainViewHandler, which is built with ViewComponent as its only constructor argument.
            System.Type type = System.Type.GetType(HandlerName + "Handler");
            UIHandler handler = System.Activator.CreateInstance(type, new object[] { ViewComponent }) as UIHandler;
            MonoSingleton<UIManager>.Instance.RegisterHandler(HandlerName, handler);
        }


    }

    private void OnDestroy()
    {
        MonoSingleton<UIManager>.Instance.RemoveHandler(HandlerName);
    }

}
