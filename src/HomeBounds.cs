/*
 * Makes the first loaded instance reachable through Instance and holds a box, 10 units per side
 * around the origin by default.
 */
using UnityEngine;

public class HomeBounds : MonoBehaviour
{
    public static HomeBounds Instance;
    private void Awake()
    {
        if(Instance==null)
        {
            Instance = this;
        }
    }

    [Header("Home Bounds")]
    public Bounds _sceneBounds = new Bounds(Vector3.zero, Vector3.one * 10);
}
