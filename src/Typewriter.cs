using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 打字机效果：StartEffect types the string into the Text beside it, one character at a time.
/// </summary>
public class Typewriter : MonoBehaviour
{
    public float charsPerSecond = 20f;
    private Text text;
    private string content = "";
    private float timer;
    private bool isTyping;

    public void StartEffect(string s)
    {
        text = GetComponent<Text>();
        content = s;
        timer = 0;
        isTyping = true;
        text.text = "";
    }

    void Update()
    {
        if (!isTyping)
        {
            return;
        }
        timer += Time.deltaTime;
        int count = System.Math.Min(content.Length, (int)(timer * charsPerSecond));
        text.text = content.Substring(0, count);
        if (count >= content.Length)
        {
            isTyping = false;
        }
    }
}
