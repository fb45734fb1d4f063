using UnityEngine;
using UnityEngine.UI;
public class PriavteButton : MonoBehaviour
{
    public string URL;
    // Start is called before the first frame update
    void Start()
    {
        transform.GetComponent<Button>().onClick.AddListener(PrivaButton);
    }
    public void PrivaButton()
    {
        // URL is appended as-is to the fixed base path, so it must be a page name relative to that
        // path.
        Application.OpenURL("http://cdn.example/resource/RabbitHome/html/" + URL);
    }
}
