/*
 * Base UI panel: empty virtual enter, pause, resume and exit hooks, and a close handler that calls
 * UIManager.Instance.PopPanel.
 */
using UnityEngine;

public class BasePanel : MonoBehaviour
{
    public Transform Guidance;
    public virtual void OnEnter()
    {
    }
    public virtual void OnPause()
    {
    }
    public virtual void OnResume()
    {
    }
    public virtual void OnExit()
    {
    }
    public void OnCloseButtonClick()
    {
        UIManager.Instance.PopPanel();
    }
}
