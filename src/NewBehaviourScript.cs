using UnityEngine;

/// <summary>
/// Unity still calls these empty Start and Update methods on every instance.
/// </summary>
public class NewBehaviourScript : MonoBehaviour
{
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
