/*
 * Shows a plot as a back-and-forth conversation. TextPlot splits the text on '-' into lines and
 * types the first one, and each click on the text calls NextDialogue to type the next. When the
 * lines run out, or Skip is pressed, the panel hides and tells PlotManager the plot is finished.
 * Even-numbered lines use the RoleName layout; odd ones mirror the background and show PetRabbit.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 对话控制器
/// </summary>
public class DialogueController : MonoBehaviour
{
    private Transform RabbitUi;//兔子界面
    private Transform DialogueSubscript;//对话角标
    private Typewriter DialogueContent;//文字打印机
    public Transform ContentBg;//Content背景图片
    private Button Skip_Button;//跳过按钮
    private Button Next_Button;//下一句按钮
    private int contentid;//提示文字对应内容下标
    public string[] Content;//提示内容
    private float TextTime;//文字打印时间
    void Awake()
    {
        RabbitUi = transform.Find("Rabbit");
        DialogueSubscript = transform.Find("content/Image");
        Skip_Button = transform.Find("Skip").GetComponent<Button>();
        // The Text child holds both the typewriter and the button, so clicking the line being
        // typed is what moves the dialogue on.
        DialogueContent = transform.Find("content/Text").GetComponent<Typewriter>();
        Next_Button = transform.Find("content/Text").GetComponent<Button>();
        Skip_Button.onClick.AddListener(SkipNowDialogue);
        Next_Button.onClick.AddListener(NextDialogue);
    }

    /// <summary>
    /// 给相应界面文件分配文字
    /// </summary>
    /// <param name="Plot"></param>
    public void TextPlot(string Plot)
    {
        // Example: "A-B-C" gives three lines, and an empty string still gives one empty line, so
        // Content[0] below always exists.
        Content = Plot.Split('-');
        contentid = 0;
        gameObject.SetActive(true);
        // The first line, index 0, takes the RoleName layout, whatever the last plot ended on.
        ContentBg.localEulerAngles = Vector3.zero;
        transform.Find("content/RoleName").gameObject.SetActive(true);
        transform.Find("content/PetRabbit").gameObject.SetActive(false);
        DialogueContent.StartEffect(Content[0]);
    }
    /// <summary>
    /// 跳过剧情
    /// </summary>
    public void SkipNowDialogue()
    {
        gameObject.SetActive(false);
        GuidanceManager.Instance.PlotManager.PlotFinish();
    }
    /// <summary>
    /// 对话流程控制
    /// </summary>
    public void NextDialogue()
    {
        contentid++;
        if(contentid >= Content.Length)
        {
            SkipNowDialogue();
            return;
        }
        // Speakers alternate by index: 0, 2 and 4 use the RoleName side, and 1 and 3 use the
        // PetRabbit side.
        if (contentid % 2 == 0)
        {
            ContentBg.localEulerAngles = Vector3.zero;
            transform.Find("content/RoleName").gameObject.SetActive(true);
            transform.Find("content/PetRabbit").gameObject.SetActive(false);
        }
        else
        {
            // Turning 180 degrees about Y mirrors the background toward the other speaker.
            ContentBg.localEulerAngles = new Vector3(0, 180, 0);
            transform.Find("content/RoleName").gameObject.SetActive(false);
            transform.Find("content/PetRabbit").gameObject.SetActive(true);
        }
        DialogueContent.StartEffect(Content[contentid]);
    }
}
