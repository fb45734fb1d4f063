/*
 * Fills one task row from TaskItemData; its button closes the current panel and moves to the
 * furniture that the task changes.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TaskItem : MonoBehaviour
{
    [HideInInspector]
    public TaskItemData ItemData;
    public void InitTaskItem(TaskItemData taskItemData)
    {
        ItemData = taskItemData;
        // Child paths are fixed; a missing child makes Find return null and this assignment throw.
        transform.Find("Task_Describe/Task_name").GetComponent<Text>().text = ItemData.TaskName;
        transform.Find("Task_Describe/cutRule/Text").GetComponent<Text>().text = "经验+" + ItemData.Experience.ToString();
        transform.Find("TaskImage/Image").GetComponent<Image>().sprite =(Sprite)Resources.Load(HomeManager.Instance.imagePath+ taskItemData.taskItemChange, typeof(Sprite));
        // Each InitTaskItem call adds another listener, so a reused row runs GoFulfilTask once per
        // call.
        transform.Find("Task_Button").GetComponent<Button>().onClick.AddListener(GoFulfilTask);
        transform.Find("Task_Button/num").GetComponent<Text>().text = ItemData.ConsumeStarNum.ToString();
    }

    public void GoFulfilTask()
    {
        UIManager.Instance.PopPanel();
        CreateHomeScence.Instance.GoFurniture(ItemData.taskItemChange);
    }
}
