/*
 * Spawns food along paths: PathMoveManage reads the current map's path ids, hides each matching
 * child as a template, and each frame lets one CheckPathMove per template clone it at a fixed
 * interval up to a cap. Destroyed clones drop out of the count, which lets spawning resume, and
 * RemovePathFood destroys templates and clones and stops all spawning.
 */
using System.Collections.Generic;
using UnityEngine;

public class CheckPathMove
{
    public GameObject Target;
    public int MaxNum;
    public float CreateIntervalTime;

    public float CreateTime;
    public List<GameObject> TargetList = new List<GameObject>();

    public void Init(int maxNum, float intervalTime, GameObject target)
    {
        MaxNum = maxNum;
        CreateIntervalTime = intervalTime;
        // The timer starts full so the first clone appears on the first update.
        CreateTime = intervalTime;
        Target = target;
    }
    public void Update(float time)
    {
        CheckIsNull();
        // Timing only advances while below the cap and restarts at zero after each spawn; e.g.
        // with MaxNum 3 and interval 2, clones appear at once, at 2 s and at 4 s, and after one is
        // eaten a new one follows 2 s later.
        if (TargetList.Count < MaxNum)
        {
            CreateTime += time;
            if (CreateTime >= CreateIntervalTime)
            {
                CreateTime = 0;
                GameObject newGo = GameObject.Instantiate(Target);
                // Clones sit beside the template and must be activated because the template is
                // kept inactive.
                newGo.transform.SetParent(Target.transform.parent);
                newGo.SetActive(true);
                TargetList.Add(newGo);
            }
        }
    }
    private void CheckIsNull()
    {
        // Destroyed objects compare equal to null; they are gathered first and removed after the
        // scan so the list is not changed while it is being iterated.
        List<GameObject> needRemoveGo = new List<GameObject>();
        for (int i = 0; i < TargetList.Count; i++)
        {
            if (TargetList[i] == null)
            {
                needRemoveGo.Add(TargetList[i]);
            }
        }
        for (int i = 0; i < needRemoveGo.Count; i++)
        {
            TargetList.Remove(needRemoveGo[i]);
        }
        needRemoveGo.Clear();
    }
}

public class PathMoveManage : MonoBehaviour
{
    public static PathMoveManage Instance;
    public List<CheckPathMove> CheckPathMoveList = new List<CheckPathMove>();
    private void Awake()
    {
        Instance = this;
        for (int i = 0; i < CreateGame.Instance.CurMapData.GetPathList().Count; i++)
        {
            var pathData = GameCache.GetInstance().FoodPathData[CreateGame.Instance.CurMapData.GetPathList()[i]];
            var pathTra = transform.Find(pathData.Resource);
            if (pathTra)
            {
                var pathRoot = pathTra.gameObject;
                // The path root is hidden and used only as the template to clone.
                pathRoot.SetActive(false);
                CheckPathMove tempObj = new CheckPathMove();
                tempObj.Init(pathData.MaxMount, pathData.Time, pathRoot);
                CheckPathMoveList.Add(tempObj);
            }
        }
    }

    public void RemovePathFood()
    {
        for (int i = 0; i < CreateGame.Instance.CurMapData.GetPathList().Count; i++)
        {
            var pathData = GameCache.GetInstance().FoodPathData[CreateGame.Instance.CurMapData.GetPathList()[i]];
            var pathTra = transform.Find(pathData.Resource);
            if (pathTra)
            {
                Destroy(pathTra.gameObject);
            }
        }
        for (int i = 0; i < CheckPathMoveList.Count; i++)
        {
            for (int j = 0; j < CheckPathMoveList[i].TargetList.Count; j++)
            {
                // Switched off at once, so that a food count taken in this frame leaves it out.
                CheckPathMoveList[i].TargetList[j].SetActive(false);
                Destroy(CheckPathMoveList[i].TargetList[j]);
            }
        }
        CheckPathMoveList.Clear();
    }
    // Update is called once per frame
    void Update()
    {
        for (int i = 0; i < CheckPathMoveList.Count; i++)
        {
            CheckPathMoveList[i].Update(Time.deltaTime);
        }
    }
}
