/*
 * Calls SAUtil.DoScale toward 1.5x for 0.1 s, then waits 0.5 s, scales toward zero over 0.2 s and
 * destroys the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class ErrorMask : MonoBehaviour
{
    public void show()
    {
        SAUtil.DoScale(transform,Vector3.one*1.5f,0.1f,WaitToHide);       
    }
    private void WaitToHide() {
        // Invoke finds hide by its name, so renaming that method stops the hide.
        Invoke("hide",0.5f);
    }
    public void hide() {
        SAUtil.DoScale(transform, Vector3.zero, 0.2f,destory);
    }
    private void destory() {
        Destroy(gameObject);
    }
}
