/*
 * Pairs each building with the NavMeshSourceTag at the same child position under a mirror
 * hierarchy, and switches that tag on when a building is eaten or moved so its mesh joins the
 * navigation sources.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildingNavMgr : MonoBehaviour
{
    public static BuildingNavMgr Instance;
    public Transform buildings;
    public Transform buildingsNav;
    Dictionary<GameObject, NavMeshSourceTag> buildingsNavDic;
    private void Awake()
    {
        Instance = this;

    }

    void Start()
    {
        // buildings and buildingsNav must have the same shape, because child j of group i in one
        // is paired with child j of group i in the other, e.g. buildings/2/5 with
        // buildingsNav/2/5.
        buildingsNavDic = new Dictionary<GameObject, NavMeshSourceTag>();
        for (int i = 0; i < buildings.childCount; i++)
        {
            for (int j = 0; j < buildings.GetChild(i).childCount; j++)
            {
                buildingsNavDic.Add(buildings.GetChild(i).GetChild(j).gameObject, buildingsNav.GetChild(i).GetChild(j).GetComponent<NavMeshSourceTag>());
            }
        }
    }


    public void EatBuilding(GameObject building)
    {
        if (!buildingsNavDic.ContainsKey(building))
        {
            D.LogError("不存在此建筑物");
            return;
        }
        buildingsNavDic[building].enabled = true;
        DestroyImmediate(building);
    }
    public void BuildingMove(GameObject building)
    {
        if (!buildingsNavDic.ContainsKey(building))
        {
            D.LogError("不存在此建筑物");
            return;
        }
        building.GetComponent<NavMeshSourceTag>().enabled = true;
        buildingsNavDic[building].enabled = true;
    }
}
