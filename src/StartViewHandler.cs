/*
 * Casts and keeps the start view; no callbacks are attached.
 */
using UnityEngine;


public class StartViewHandler : UIHandler
{

    UIStartView View;
    public StartViewHandler(UIBase component):base(component)
    {
        View = (UIStartView)component;
    }
    
}
