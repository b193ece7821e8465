/*
 * Base view that registers itself with UIManager under ViewName on Awake and provides show, close
 * and switch helpers. A HandlerCreator is required on the same object.
 */
using UnityEngine;

[RequireComponent(typeof(HandlerCreator))]

public class UIBase :MonoBehaviour
{

    public string ViewName;



    public void Awake()
    {
        MonoSingleton<UIManager>.Instance.RegisterUI(ViewName, this);
    }

    public virtual void Show()
    {
        this.gameObject.SetActive(true);

        // Moving to the last sibling draws this view above its siblings.
        this.transform.SetAsLastSibling();
    }

    public virtual void Close()
    {
        this.gameObject.SetActive(false);
    }
    //切换界面
    public void ChangeUI(string name, bool closeSelf = false)
    {
        MonoSingleton<UIManager>.Instance.ShowUI(name);
        if (closeSelf)
        {
            Close();
        }
    }

}
