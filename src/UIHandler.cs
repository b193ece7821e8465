/*
 * Abstract base for view handlers; the constructor takes the view but keeps nothing, so each
 * subclass casts and stores its own.
 */
using UnityEngine.UI;
using UnityEngine;

public abstract class UIHandler  {
    public UIHandler(UIBase ViewComponent)
    {

    }
    
}
