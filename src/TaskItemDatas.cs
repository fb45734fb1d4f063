using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// 数据和任务物体对应
/// </summary>
[System.Serializable]
public class TaskItemData
{
    /// <summary>
    /// TaskName keys the managers' dictionaries, so it must be unique within each config file.
    /// </summary>
    public string TaskName; //抽象名称
    public string Furniture; //实例化后的物体
    public bool IsUnlock;//是否解锁
    public int ConsumeStarNum;//完成物体实例化所需星星数（未实现）
    public int Gold;//奖励金币
    public int Experience;//奖励经验（未实现）
    public string taskItemChange; //和Furniture一样




}
public class TaskItemDatas
{
    public List<TaskItemData> TaskItems;

}
