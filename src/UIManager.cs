/*
 * Keeps two name-keyed registries, one of UI panels and one of handlers. Callers register, look
 * up, show, close and remove entries by name, while GetUI and GetHandler derive that name from the
 * requested type's name.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// UI管理
/// </summary>
public class UIManager : MonoSingleton<UIManager>
{
    private Dictionary<string, UIBase> UIDic = new Dictionary<string, UIBase>();
    private Dictionary<string, UIHandler> HandlerDic = new Dictionary<string, UIHandler>();

    /// <summary>
    /// 注册UI到管理器中
    /// </summary>
    /// <param name="name"></param>
    /// <param name="ui"></param>
    public void RegisterUI(string name, UIBase ui)
    {
        // Registering an existing name is ignored, so the first object registered under that name
        // stays.
        if (!UIDic.ContainsKey(name))
        {
            UIDic.Add(name, ui);
        }
    }

    /// <summary>
    /// 注册处理器到管理器中
    /// </summary>
    /// <param name="name"></param>
    /// <param name="handler"></param>
    public void RegisterHandler(string name, UIHandler handler)
    {
        if (!HandlerDic.ContainsKey(name))
        {
            HandlerDic.Add(name, handler);
        }
    }

    /// <summary>
    /// 删除UI
    /// </summary>
    /// <param name="name"></param>
    public void RemoveUI(string name)
    {
        if (UIDic.ContainsKey(name))
        {
            // Unlike CloseUI, this destroys the panel's game object as well as unregistering it.
            GameObject.Destroy(UIDic[name].gameObject);
            UIDic.Remove(name);
        }
    }

    /// <summary>
    /// 删除处理器
    /// </summary>
    /// <param name="name"></param>
    public void RemoveHandler(string name)
    {
        if (HandlerDic.ContainsKey(name))
        {
            HandlerDic.Remove(name);
        }
    }

    /// <summary>
    /// 通过UI的名字打开
    /// </summary>
    public void ShowUI(string name)
    {
        UIBase tempUI;
        // The panel is parented to whichever active Canvas Unity finds first.
        Transform MainUI = GameObject.FindObjectOfType<Canvas>().transform;
        if (!UIDic.ContainsKey(name))
        {
            //动态加载UI
            Transform ui = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/UI/UI_" + name), MainUI).transform;
            // Removing the "(Clone)" suffix makes the object's name match its prefab name.
            ui.name = ui.name.Replace("(Clone)", string.Empty);
            tempUI = ui.GetComponent<UIBase>();
        }
        else
        {
            tempUI = UIDic[name];
        }
        tempUI.Show();
    }

    /// <summary>
    /// 关闭界面
    /// </summary>
    /// <param name="name"></param>
    public void CloseUI(string name)
    {
        if (UIDic.ContainsKey(name))
        {
            UIDic[name].Close();
        }
    }

    /// <summary>
    /// 获取UI
    /// </summary>
    /// <returns></returns>
    public T GetUI<T>() where T : UIBase
    {
        // The first two characters of the type name are dropped, so UIMainView is looked up as
        // "MainView"; a type name shorter than two characters makes Remove throw.
        string name = typeof(T).Name.Remove(0, 2);
        if (UIDic.ContainsKey(name))
        {
            return UIDic[name] as T;
        }
        return null;
    }

    /// <summary>
    /// 获取处理器
    /// </summary>
    /// <returns></returns>
    public T GetHandler<T>() where T : UIHandler
    {
        // Every occurrence of "Handler" in the type name is removed, so a type named ShopHandler
        // is looked up as "Shop".
        string name = typeof(T).Name.Replace("Handler", string.Empty);
        if (HandlerDic.ContainsKey(name))
        {
            return HandlerDic[name] as T;
        }
        return null;
    }
}
