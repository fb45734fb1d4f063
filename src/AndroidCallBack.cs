/*
 * Forwards each string message it receives to ADMananger.instance.Callback unchanged.
 */
using UnityEngine;

public class AndroidCallBack : MonoBehaviour
{
    public void ADCallback(string callbackStr)
    {
        ADMananger.instance.Callback(callbackStr);
    }
}
