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
            // The click is given this object's own depth from the camera, so it stays in view.
            Vector3 mousePosition = Input.mousePosition;
            mousePosition.z = Camera.main.WorldToScreenPoint(transform.position).z;
            Vector3 worldPosition = Camera.main.ScreenToWorldPoint(mousePosition);
            transform.position = worldPosition;
            
        }
    }
}
