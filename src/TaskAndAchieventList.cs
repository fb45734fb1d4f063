/*
 * Fills the View/List container with one Prefab row per task furniture entry or per achievement,
 * and each row is set up by its TaskItem component. Rows are only added and never cleared, so each
 * call adds another full set.
 */
using System.Collections.Generic;
using UnityEngine;

public class TaskAndAchieventList : MonoBehaviour
{
    public GameObject Prefab;
    private Transform List;
    private void Awake()
    {
        List = transform.Find("View/List");
    }

    /// <summary>
    /// 创建标签
    /// </summary>
    public void InitTaskList()
    {
        for (int i = 0; i < CreateHomeScence.Instance.TaskFurniture.Count; i++)
        {
            GameObject gameObject=Instantiate(Prefab, List);
            gameObject.GetComponent<TaskItem>().InitTaskItem(CreateHomeScence.Instance.TaskFurniture[i]);
        }
    }
    public void InitAchievement()
    {
        foreach (var Item in AchievementManager.Instance.AchievementList)
        {
            // A missing key reads as "false", so achievements never completed are listed; any
            // stored text must be true or false for bool.Parse to accept it.
            if(!bool.Parse(PlayerPrefs.GetString(Item.Value.TaskName, "false")))
            {
                GameObject gameObject = Instantiate(Prefab, List);
                gameObject.GetComponent<TaskItem>().InitTaskItem(Item.Value);
            }
           
        }
    }

}
