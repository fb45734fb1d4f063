/*
 * Generic singleton base: each Awake overwrites T's static Instance with this component.
 */
using UnityEngine;
using UnityEngine.UI;



public class YaSingleMono<T> : MonoBehaviour where T : YaSingleMono<T>
{
    public static T Instance;
    protected virtual void Awake()
    {
        Instance = this as T;
    }






}
