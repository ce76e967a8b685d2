/*
 * Saves and rebuilds scene models: GetModelConfig copies a model's settings, transform, parent
 * transform and path points into an Info, and Create loads the prefab named by Info.ModelName from
 * Resources and lets SetModelInfo place it under a "Scene" root, reusing or creating its parent.
 * Positions and scales are stored local to the parent, rotations as world Euler angles and path
 * points as world positions, and InitBaseInfo applies them in that same convention. DestorySelf
 * removes an eaten model, or in Chicken mode hides food with ExpId 1 and shows it again after a
 * delay.
 */
using System.Collections.Generic;
using UnityEngine;

//整个Model信息
public class PathPos
{
    public string Name;//路径点名称
    public double PosX;
    public double PosY;
    public double PosZ;

    //init
    public void Init(Transform tran)
    {
        // Stores the world position, not the local one, so restoring the point does not depend on
        // the parent.
        Name = tran.name;
        Vector3 pos = tran.position;
        PosX = pos.x;
        PosY = pos.y;
        PosZ = pos.z;
    }
}
public class Info
{
    public int UUId;//唯一id
    public bool IsEat;//是否能被吃掉
    public int ExpId;//吃掉后，能加的经验值
    public bool IsUsePhysics;//是否有物理触发机制
    public int Id;
    //position
    public double PosX;
    public double PosY;
    public double PosZ;
    //scale
    public double ScaleX;
    public double ScaleY;
    public double ScaleZ;
    //Rotation
    public double RotX;
    public double RotY;
    public double RotZ;
    //资源模型
    public string ModelName;
    //父模型
    public string Parent;
    //父模型编号
    public int ParentUUId;
    //父模型的 position
    public double PPosX;
    public double PPosY;
    public double PPosZ;
    //父模型的 Scale
    public double PScaleX;
    public double PScaleY;
    public double PScaleZ;
    //父模型的 Rotation
    public double PRotX;
    public double PRotY;
    public double PRotZ;
    public bool IsBoxCollider; //是不是 BoxCollider 类型的
    public bool IsCaneMove;
    public List<PathPos> PathList = new List<PathPos>();

    public void Init(int uuid, bool isEat, int expId, bool isUsePhysics, int id, bool isCaneMove, List<Transform> pathList, Transform selfTra, Transform parentTra, bool isBoxCollider)
    {
        UUId = uuid;
        IsEat = isEat;
        ExpId = expId;
        IsUsePhysics = isUsePhysics;
        Id = id;
        //自己 position
        Vector3 tempPos = selfTra.localPosition;
        PosX = tempPos.x;
        PosY = tempPos.y;
        PosZ = tempPos.z;
        //自己 Scale
        Vector3 tempScale = selfTra.localScale;
        ScaleX = tempScale.x;
        ScaleY = tempScale.y;
        ScaleZ = tempScale.z;
        //自己 Rotation
        Vector3 tempRot = selfTra.rotation.eulerAngles;
        RotX = tempRot.x;
        RotY = tempRot.y;
        RotZ = tempRot.z;
        //资源名称
        ModelName = selfTra.name;
        //父模型的名称
        Parent = parentTra.name;
        // The parent's instance id becomes the key that SetModelInfo matches together with the
        // name, so models saved under the same parent end up under one rebuilt parent.
        ParentUUId = parentTra.GetInstanceID();
        //父的 position
        tempPos = parentTra.localPosition;
        PPosX = tempPos.x;
        PPosY = tempPos.y;
        PPosZ = tempPos.z;
        //父的 Scale
        tempScale = parentTra.localScale;
        PScaleX = tempScale.x;
        PScaleY = tempScale.y;
        PScaleZ = tempScale.z;
        //父的 Rotation
        tempRot = parentTra.rotation.eulerAngles;
        PRotX = tempRot.x;
        PRotY = tempRot.y;
        PRotZ = tempRot.z;
        //路径点
        IsCaneMove = isCaneMove;
        for (int i = 0; i < pathList.Count; i++)
        {
            PathPos pos = new PathPos();
            pos.Init(pathList[i].transform);
            PathList.Add(pos);
        }
        //是不立方体的
        IsBoxCollider = isBoxCollider;
    }
}

//ModelInfo 摘要 位置信息 等
public class ModelInfo : MonoBehaviour
{
    [HideInInspector]
    public int UUId = 0;//编号
    public bool IsEat = false;//是否可以吃掉
    public int ExpId = 0;//吃掉后 可以加多少经验值
    public bool IsUsePhysics;//是否有物理触发机制
    public int Id = 0;//编号
    public bool IsBoxCollider = false;  //是不是 boxCollider 类型的方块
    public bool IsCaneMove = false;

    public List<Transform> PathList = new List<Transform>();




    //-----------------------------------------

    /// <summary>
    /// 获取配置文件
    /// </summary>
    /// <returns></returns>
    public Info GetModelConfig()
    {
        // UUId is refreshed from the instance id at every call, so it only identifies the object
        // within one session.
        UUId = GetInstanceID();
        Info tempInfo = new Info();
        tempInfo.Init(UUId, IsEat, ExpId, IsUsePhysics, Id, IsCaneMove, PathList, transform, transform.parent, IsBoxCollider);
        return tempInfo;
    }

    /// <summary>
    /// 设置位置信息
    /// </summary>
    /// <param name="modelInfo"></param>
    public void SetModelInfo(Info modelInfo)
    {
        Transform parentTempTra = null;
        // The "Scene" root is found by name on each call and created at the origin with unit scale
        // if absent; every rebuilt model hangs below it.
        if (!GameObject.Find("Scene"))
        {
            //创建Scene父节点
            GameObject tempSceneGo = new GameObject();
            InitBaseInfo(tempSceneGo.transform, "Scene", false, Vector3.zero, Vector3.zero, Vector3.one);
        }
        parentTempTra = GameObject.Find("Scene").transform;

        Transform tempParent = null;
        //不是Scene 的直接下层
        if (modelInfo.Parent != "Scene")
        {
            bool isHaveParent = false;
            //是否有父节点的 物体
            for (int i = 0; i < parentTempTra.childCount; i++)
            {
                Transform childTra = parentTempTra.GetChild(i);
                if (childTra.name == modelInfo.Parent && childTra.GetComponent<ParentObjInfo>().UUId == modelInfo.ParentUUId)
                {
                    isHaveParent = true;
                    tempParent = childTra;
                    break;
                }
            }
            //创建一个父节点的 GameObject
            if (isHaveParent == false)
            {
                GameObject tempParentGo = new GameObject();
                // The parent's saved transform is applied local to the root, and it gets a
                // ParentObjInfo carrying the saved id so later models with the same parent find
                // it.
                InitBaseInfo(tempParentGo.transform, modelInfo.Parent, false, new Vector3((float)(modelInfo.PPosX), (float)(modelInfo.PPosY), (float)(modelInfo.PPosZ)),
                    new Vector3((float)modelInfo.PRotX, (float)modelInfo.PRotY, (float)modelInfo.PRotZ), new Vector3((float)modelInfo.PScaleX, (float)modelInfo.PScaleY, (float)modelInfo.PScaleZ),
                    parentTempTra);
                var parentScript = tempParentGo.AddComponent<ParentObjInfo>();
                parentScript.UUId = modelInfo.ParentUUId;
                tempParent = tempParentGo.transform;
            }
        }
        else
        {
            tempParent = parentTempTra;
        }
        //模型自身 的 位置 信息
        IsEat = modelInfo.IsEat;
        Id = modelInfo.Id;
        ExpId = modelInfo.ExpId;
        IsUsePhysics = modelInfo.IsUsePhysics;

        IsCaneMove = modelInfo.IsCaneMove;
        IsBoxCollider = modelInfo.IsBoxCollider;
        // The object is renamed to ModelName, replacing the name the instantiated prefab got, so a
        // later GetModelConfig writes the same resource name back.
        InitBaseInfo(transform, modelInfo.ModelName, false, new Vector3((float)modelInfo.PosX, (float)modelInfo.PosY, (float)modelInfo.PosZ), new Vector3((float)modelInfo.RotX, (float)modelInfo.RotY, (float)modelInfo.RotZ),
            new Vector3((float)modelInfo.ScaleX, (float)modelInfo.ScaleY, (float)modelInfo.ScaleZ), tempParent, modelInfo.IsBoxCollider);

        //路径点
        for (int i = 0; i < modelInfo.PathList.Count; i++)
        {
            PathPos pathPos = modelInfo.PathList[i];
            GameObject tempPathGo = new GameObject();
            // Path points are recreated as children of this model at their saved world positions,
            // e.g. a point saved at (3, 0, 5) stays at (3, 0, 5) wherever the model is placed.
            InitBaseInfo(tempPathGo.transform, pathPos.Name, true, new Vector3((float)pathPos.PosX, (float)pathPos.PosY, (float)pathPos.PosZ), Vector3.zero, Vector3.one, transform);
            PathList.Add(tempPathGo.transform);
        }
    }

    /// <summary>
    /// 初始化基本位置信息
    /// </summary>
    /// <param name="tra"></param>
    /// <param name="name"></param>
    /// <param name="isWorldPos"></param>
    /// <param name="pos"></param>
    /// <param name="rot"></param>
    /// <param name="scale"></param>
    /// <param name="parent"></param>
    void InitBaseInfo(Transform tra, string name, bool isWorldPos, Vector3 pos, Vector3 rot, Vector3 scale, Transform parent = null, bool isBoxCollider = false)
    {
        // Parenting happens first so the localPosition and localScale set below are relative to
        // the new parent; the world pose that SetParent keeps is then overwritten.
        if (parent)
        {
            tra.SetParent(parent);
        }
        if (isWorldPos)
        {
            tra.position = pos;
        }
        else
        {
            tra.localPosition = pos;
        }
        if (isBoxCollider)
        {
            tra.gameObject.AddComponent<BoxCollider>();
        }
        // Rotation is set in world space to match how Info recorded it.
        tra.rotation = Quaternion.Euler(rot);
        tra.localScale = scale;
        tra.name = name;
    }

    /// <summary>
    /// 创建模型
    /// </summary>
    /// <param name="info"></param>
    /// <returns></returns>
    static public ModelInfo Create(Info info)
    {
        // Loads from the Resources/Model folder, e.g. ModelName "Tree" loads "Model/Tree"; a
        // missing resource is logged and null is returned.
        Object resource = Resources.Load("Model/" + info.ModelName);
        if (resource)
        {
            //创建模型;
            GameObject go = Instantiate(resource) as GameObject;
            ModelInfo script = go.GetComponent<ModelInfo>();
            // Prefabs without a ModelInfo get one added so SetModelInfo can run.
            if (!script)
            {
                script = go.AddComponent<ModelInfo>();
            }
            script.SetModelInfo(info);
            return script;
        }
        else
        {
            Debug.LogError("目录 = Resources/Model/" + info.ModelName + "找不到该资源 = " + info.ModelName);
        }
        return null;
    }

    /// <summary>
    /// 吃掉自己
    /// </summary>
    public void DestorySelf()
    {
        // Outside Chicken mode an eaten model is destroyed; in Chicken mode food with ExpId 1 is
        // hidden and set to reappear after ConstData.FoodRebornTime seconds, while other models
        // are destroyed.
        if (CreateGame.GameMode != ConstData.GameMode.Chicken)
        {
            Destroy(gameObject);
        }
        else
        {
            if (ExpId == 1)
            {
                gameObject.SetActive(false);
                Invoke("Reborn", ConstData.FoodRebornTime);
            }
            else
            {
                Destroy(gameObject);
            }
        }
    }

    /// <summary>
    /// Called by name through Invoke from DestorySelf, so renaming it would stop the respawn.
    /// </summary>
    void Reborn()
    {
        gameObject.SetActive(true);
    }

}
