/*
 * Builds the home scene once HomeManager reports its data loaded. Each furniture entry is
 * instantiated from one prefab: entries whose skin name contains "del" go under the "Rubbish"
 * child, and default entries go under this object and into HomeObjectDic, keyed by skin name. The
 * "beijing" collider's bounds, shrunk by one unit per side, become SceneBounds' camera area before
 * the camera mover is initialised. InitTaskList then marks up to two unfinished tasks on their
 * furniture and keeps them in TaskFurniture, which FurnitureTaskItem and FurniturenameToTask
 * search. Sweep and replace effects are UI objects placed over furniture positions and destroyed
 * later through Invoke.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.U2D;

public class CreateHomeScence : YaSingleMono<CreateHomeScence>
{
    /// <summary>
    /// Holds only default furniture, keyed by skin name; Dictionary.Add throws if two default
    /// entries share a skin name.
    /// </summary>
    public Dictionary<string, GameObject> HomeObjectDic = new Dictionary<string, GameObject>();
    /// <summary>
    /// 家具预制体
    /// </summary>
    public GameObject ItemPrefab;

    //当前解锁家具
    public List<TaskItemData> TaskFurniture;
    public Camera MainCamera;

    /// <summary>
    /// 当前替换的家具
    /// </summary>
    public FurnitureData ReplacefurnitureData;

    public GameObject Broom;

    public GameObject Replace;

    [HideInInspector]
    public bool loadFinished;


    void Start()
    {
        StartCoroutine("InitializeHome");
    }

    /// <summary>
    /// 初始化家具场景
    /// </summary>
    IEnumerator InitializeHome()
    {
        // Waits across frames until HomeManager has filled FurnitureList, so the loop below sees
        // the loaded data.
        yield return new WaitUntil(() => HomeManager.Instance.homeLoadFinished);

        foreach (var item in HomeManager.Instance.FurnitureList)
        {
            // The "del" test comes first, so a default entry whose name contains "del" goes to
            // Rubbish and is never added to HomeObjectDic.
            if (item.Value.skinName.Contains("del"))
            {
                GameObject furniture = Instantiate(ItemPrefab, transform.Find("Rubbish"), false);
                furniture.name = item.Value.skinName;
                furniture.GetComponent<FurnitureData>().InitData(item.Value);
            }
            else if (item.Value.IsDefault)
            {
                GameObject furniture = Instantiate(ItemPrefab, transform, false);
                furniture.name = item.Value.skinName;
                furniture.GetComponent<FurnitureData>().InitData(item.Value);
                HomeObjectDic.Add(furniture.name, furniture);
            }
        }


        // Requires a default entry named "beijing"; without it the indexer throws and loading
        // stops before loadFinished is set.
        Bounds bounds = HomeObjectDic["beijing"].GetComponent<PolygonCollider2D>().bounds;
        Vector3 boundSize = bounds.extents;
        // Example: background extents (10, 6) become (9, 5, 5), so the camera area is two units
        // narrower and shorter than the background and 10 deep.
        Vector3 extend = new Vector3(boundSize.x - 1, boundSize.y - 1, 5);
        Bounds cameraBounds = new Bounds();
        cameraBounds.center = bounds.center;
        cameraBounds.extents = extend;
        SceneBounds.Instance._sceneBounds = cameraBounds;
        MainCamera.GetComponent<CameraMoveOut>().Initialization();

        // Must run after the loop, because it looks furniture up in HomeObjectDic by each task's
        // taskItemChange.
        InitTaskList();
        loadFinished = true;
    }

    public void InitTaskList()
    {
        int index = 0;
        foreach (var item in TaskManager.Instance.TaskList)
        {
            // At most two unfinished tasks are shown; the loop returns once two are found,
            // skipping the trim below.
            if (index < 2)
            {
                // A task counts as finished when PlayerPrefs holds "true" under its name; a
                // missing key reads as "false", and bool.Parse throws on any other text.
                if (bool.Parse(PlayerPrefs.GetString(item.Value.TaskName, "false")) == false)
                {
                    index++;
                    // The delay grows with the count of tasks found: the first unfinished task
                    // shows its stars after 0.6 s, the second after 1.2 s.
                    HomeObjectDic[item.Value.taskItemChange].GetComponent<FurnitureData>().StarShow(index * 0.6f, item.Value.ConsumeStarNum);
                    // TaskFurniture is reused in place; slots beyond the found count are dropped
                    // below.
                    if (TaskFurniture.Count <= (index - 1))
                    {
                        TaskFurniture.Add(item.Value);
                    }
                    else
                    {
                        TaskFurniture[index - 1] = item.Value;
                    }
                }
            }
            else
            {
                return;
            }
        }
        // Slots past the unfinished tasks found are dropped, so no finished task stays listed;
        // with every task finished the list is emptied.
        TaskFurniture.RemoveRange(index, TaskFurniture.Count - index);
    }

    /// <summary>
    /// 解锁楼层
    /// </summary>
    public void FloorUnlock(int floor)
    {
        // Key is the floor number followed by "lou", e.g. floor 2 saves "2lou" as "true", before
        // every default furniture refreshes its floor state.
        PlayerPrefs.SetString(floor + "lou", "true");
        foreach (var item in HomeObjectDic)
        {
            item.Value.GetComponent<FurnitureData>().FloorUnlock();
        }
    }
    /// <summary>
    /// 获取家具任务信息
    /// </summary>
    public TaskItemData FurnitureTaskItem(string Furniturename)
    {
        // With no match a new empty TaskItemData is returned; if several entries match, the last
        // one wins.
        TaskItemData taskData = new TaskItemData();
        for (int i = 0; i < TaskFurniture.Count; i++)
        {
            if (TaskFurniture[i].taskItemChange == Furniturename)
            {
                taskData = TaskFurniture[i];
            }
        }
        return taskData;
    }

    /// <summary>
    /// 清扫场景
    /// </summary>
    public void SweepRooom()
    {
        Transform RubbishParent = transform.Find("Rubbish");
        for (int i = 0; i < RubbishParent.childCount; i++)
        {
            // One broom per rubbish child, all parented under the object named "Broom" so DesBroom
            // can remove them together.
            GameObject broom = Instantiate(Broom, GameObject.Find("Broom").transform, false);
            FurnitureItemData furnitureItem = RubbishParent.GetChild(i).GetComponent<FurnitureData>().furnitureItem;
            Vector2 screenPos = MainCamera.WorldToScreenPoint(furnitureItem.localPostion);
            // Screen coordinates become offsets from the screen centre, e.g. x = 1200 on a
            // 1920-wide screen gives 240.
            broom.GetComponent<RectTransform>().anchoredPosition = new Vector2(screenPos.x - Screen.width / 2, screenPos.y - Screen.height / 2);
           
        }
        // The brooms stay for three seconds before DesBroom runs.
        Invoke("DesBroom", 3);
    }

    /// <summary>
    /// 清扫动画消失
    /// </summary>
    public void DesBroom()
    {
        // Destroying the "Broom" container removes every broom with it; the rubbish objects are
        // only hidden, not destroyed.
        Destroy(GameObject.Find("Broom"));
        transform.Find("Rubbish").gameObject.SetActive(false);
    }

    /// <summary>
    /// 前往某个家具
    /// </summary>
    /// <param name="name"></param>
    public void GoFurniture(string name)
    {
        CameraMove.Instance.VoluntarilyMove(HomeObjectDic[name].GetComponent<FurnitureData>().transform.position, null);
    }

    /// <summary>
    /// Same lookup as FurnitureTaskItem: an empty TaskItemData when nothing matches, the last match
    /// otherwise.
    /// </summary>
    public TaskItemData FurniturenameToTask(string Furniturename)
    {
        TaskItemData taskData = new TaskItemData();
        for (int i = 0; i < TaskFurniture.Count; i++)
        {
            if (TaskFurniture[i].taskItemChange == Furniturename)
            {
                taskData = TaskFurniture[i];
            }
        }
        return taskData;
    }

    /// <summary>
    /// 家具替换动画
    /// </summary>
    public void ReplaceFu(FurnitureData furnitureData)
    {
        GameObject replaceAnimation = Instantiate(Replace, GameObject.Find("Canvas").transform, false);
        replaceAnimation.name = "ReplaceAnimation";
        Vector2 screenPos = MainCamera.WorldToScreenPoint(furnitureData.furnitureItem.localPostion);
        // Centres on a fixed 1920×1280 layout, not on Screen size, e.g. screen x 1200 gives 240.
        replaceAnimation.GetComponent<RectTransform>().anchoredPosition = new Vector2(screenPos.x - 1920 / 2, screenPos.y - 1280 / 2);
        Invoke("DesReplace", 2);
    }

    public void DesReplace()
    {
        // Finds the effect by the name set in ReplaceFu; when several exist, only the one Find
        // returns is destroyed.
        Destroy(GameObject.Find("ReplaceAnimation"));
    }
}
