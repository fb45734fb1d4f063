/*
 * On Start, asks UIManager to push the MainMenu panel.
 */
using UnityEngine;

public class GameRoot : MonoBehaviour
{
    void Start()
    {
        UIManager.Instance.PushPanel(UIPanelType.MainMenu);
    }
}
