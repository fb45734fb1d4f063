/*
 * Returns to the scene named main when the exit control is clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class BottomUIController : MonoBehaviour
{
    public void OnClickExit()
    {
        SceneManager.LoadScene("main");
    }
}
