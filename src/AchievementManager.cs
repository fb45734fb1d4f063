/*
 * Builds a name-keyed table of achievements from the bundled Config/AchievementData JSON. An
 * achievement counts as unlocked when PlayerPrefs holds a string under its name, and
 * CompleteAchievement writes that string, so an unlock survives a restart.
 */
using System.Collections.Generic;
using sysalix.Common;
using UnityEngine;

public class AchievementManager : MonoBehaviour
{
    public static AchievementManager Instance;
    public Dictionary<string, TaskItemData> AchievementList = new Dictionary<string, TaskItemData>();

    private void Awake()
    {
        if(Instance==null)
        {
            Instance = this;
        }
        InitData();
    }
    public void InitData()
    {
        TaskItemDatas Data = JsonUtility.FromJson<TaskItemDatas>(Resources.Load<TextAsset>(@"Config/AchievementData").text);//读取数据
        //判断是否解锁
        for (int i = 0; i < Data.TaskItems.Count; i++)
        {
            // Any stored value counts as unlocked, including the "false" that CompleteAchievement
            // writes; only a missing key returns the "NotUnlock" default.
            if (PlayerPrefs.GetString(Data.TaskItems[i].TaskName,"NotUnlock") != "NotUnlock")
            {
                Data.TaskItems[i].IsUnlock = true;
            }
            // Add throws on a repeated TaskName.
            AchievementList.Add(Data.TaskItems[i].TaskName, Data.TaskItems[i]);
        }
    }
    /// <summary>
    /// 完成成就
    /// </summary>
    /// <param name="Achievementname">完成的成就名字</param>
    public TaskItemData CompleteAchievement(string Achievementname)
    {
        // An unknown name throws KeyNotFoundException on the next line, after this pref has
        // already been written.
        PlayerPrefs.SetString(Achievementname, "false");
        AchievementList[Achievementname].IsUnlock = true;
        return AchievementList[Achievementname];
    }

}
