using UnityEngine;

/// <summary>
/// Moves this object to the world point of each new left click or touch.
/// </summary>
public class TagMove : MonoBehaviour
{
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Vector3 worldPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            transform.position = worldPosition;
            
        }
    }
}
