/*
 * Builds a name-keyed task table from the bundled Config/TaskData JSON at Awake. Tasks whose names
 * already exist as PlayerPrefs keys are marked unlocked. FulfilTask saves such a key and sets the
 * flag, so completion carries over to the next start.
 */
using System.Collections.Generic;
using sysalix.Common;
using UnityEngine;

public class TaskManager : MonoBehaviour
{
    public static TaskManager Instance;
    public Dictionary<string, TaskItemData> TaskList = new Dictionary<string, TaskItemData>();


    string TaskUrl = "http://cdn.example/resource/RabbitHome/JsonData/TaskData.json";

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        StartLoadConfigAsset();
    }

    public async void StartLoadConfigAsset()
    {
        // content starts as null, so the first branch runs and the tasks come from the bundled
        // file.
        string content = null;

        if (content == null)
        {
            string Txt = Resources.Load<TextAsset>(@"Config/TaskData").text;
            InitData(Txt);
        }
        else
        {
            InitData(content);
        }





    }
    private void OnDownloadCompleted(object sender, ResourceLoadCompletedEventArgs args)
    {
        Debug.Log("HomeManager :  Download completed." + args.ResourceName);

    }

    public void InitData(string json)
    {
        // An empty string also falls back to the bundled file.
        if (json == "")
        {
            json = Resources.Load<TextAsset>(@"Config/TaskData").text;
        }
        TaskItemDatas Data = JsonUtility.FromJson<TaskItemDatas>(json);
        //判断是否解锁
        for (int i = 0; i < Data.TaskItems.Count; i++)
        {
            // Only the key's presence matters, so the "false" that FulfilTask stores still counts
            // as unlocked.
            if (PlayerPrefs.HasKey(Data.TaskItems[i].TaskName))
            {
                Data.TaskItems[i].IsUnlock = true;
            }
            // A repeated TaskName makes Add throw.
            TaskList.Add(Data.TaskItems[i].TaskName, Data.TaskItems[i]);
        }
    }
    /// <summary>
    /// 完成一个任务
    /// </summary>
    /// <param name="taskname">完成的任务名字</param>
    public TaskItemData FulfilTask(string taskname)
    {
        // An unknown name throws KeyNotFoundException on the next line, after this key has already
        // been saved.
        PlayerPrefs.SetString(taskname, "false");
        TaskList[taskname].IsUnlock = true;
        return TaskList[taskname];
    }
}
