/*
 * Shared behaviour of navmesh bots. Start caches components, sets agent speed from the role table,
 * collects the ExplorePosition children as walk points and then calls the subclass OnStart. Update
 * runs only while a game is started and the bot is alive. Each frame it eats what is in front,
 * lets the subclass pick a target, steers to it and checks for crowding knockback. CheckPlayer,
 * CheckFood and GetRandomPoint are the target sources that subclasses combine in CheckTarget, and
 * they all write newTarget as scratch output.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
public abstract class BaseAI : MonoBehaviour
{
    // 导航系统
    public NavMeshAgent navMesh;
    // 碰撞系统
    public CapsuleCollider capsule;
    // AI要去的位置
    public Transform target;
    // 当前地图 探索的点
    public List<Transform> walkPoint;
    // 当前寻找的目标
    protected Transform newTarget;

    protected OtherPlayer otherPlayer;
    
    protected Rigidbody rigidbody;
    // 检查方圆
    protected float checkRadiu;
    /// <summary>
    /// True when the current choice is a wander point rather than a player or food. Subclasses read
    /// it to decide whether a fresh choice may replace the target.
    /// </summary>
    protected bool isRandom;
    // 碰撞范围追踪的所有
    protected List<Transform> ColliderList;
    // 记录碰撞前的位置
    protected Vector3 prePos;
    // 目标玩家
    protected Transform targetPlayer;
    // 是否被碰撞
    public bool isAddForce;

    #region 不同模式下的ai行为重写
    protected abstract Transform CheckTarget();
    #endregion
    public bool isAlive = true;

    void Start()
    {
        navMesh = GetComponent<NavMeshAgent>();
        otherPlayer = GetComponent<OtherPlayer>();
        // 初始化速度
        navMesh.speed = GameCache.GetInstance().RoleData[otherPlayer._CurLevel].MoveSpeed;
        navMesh.acceleration = float.MaxValue;
        navMesh.angularSpeed = 400;
        navMesh.radius = 0.7f;
        capsule = GetComponent<CapsuleCollider>();
        walkPoint = new List<Transform>();
        rigidbody = GetComponent<Rigidbody>();
        // The agent starts disabled, and Update enables it only after the game starts.
        navMesh.enabled = false;

        //注册事件
        otherPlayer.myLevelUp += SetSpeed;
        // GameObject.Find needs an ExplorePosition object in the scene; its direct children become
        // the walk points.
        foreach (Transform childObj in GameObject.Find("ExplorePosition").transform)
        {
            walkPoint.Add(childObj);
        }

        checkRadiu = GameCache.GetInstance().BotAIData[otherPlayer.CurAIData.id].JudgeRadius;
        // OnStart runs last because subclass setup reads walkPoint, checkRadiu and the agent.
        OnStart();
    }


    // 等级提升
    void SetSpeed(int level)
    {
        // Speed after a level-up is the role speed, minus 0.2 per level, minus 4, plus the bot's
        // own bonus. For example, 10 at level 5 with bonus 3 gives 10 - 1 - 4 + 3 = 8.
        navMesh.speed = GameCache.GetInstance().RoleData[level].MoveSpeed - level * 0.2f - 4 + GameCache.GetInstance().BotAIData[otherPlayer.CurAIData.id].Speed;
    }

    void RunGame()
    {
        // Called through Invoke by name after a knockback, so renaming it breaks the recovery.
        isAddForce = false;
    }

    private Vector3 prePosTemp = Vector3.zero;
    void Update()
    {
        if (!CreateGame.Instance.IsStartGame || !isAlive)
        {
            if (navMesh.enabled)
            {
                navMesh.enabled = false;
            }
            return;
        }
        if (!navMesh.enabled)
        {
            navMesh.enabled = true;
        }
        // During a knockback the AI is skipped, so the agent does not override the physics push.
        if (isAddForce)
        {
            return;
        }

        Eat();
        OnUpdate();
        SetDestination(target);
        HitForce();

        // Saved at the end of the frame so that HitForce in the next frame pushes back along the
        // last movement.
        prePosTemp = transform.position;
    }

    protected void SetDestination(Transform transform)
    {
        if (navMesh.enabled && transform != null)
        {
            navMesh.SetDestination(transform.position);
        }
    }
    protected virtual void OnStart()
    {

    }
    protected virtual void OnUpdate()
    {

    }
    // 检查吃的目标
    protected void Eat()
    {
        // The box sits in front of the body. Its centre moves forward half a scaled radius and up
        // half a scaled height, and its half-extents are the scaled radius, half the scaled height
        // and half the scaled radius. With radius 0.5, height 2 and scale 2, the centre is 0.5
        // ahead and 2 up, with half-extents 1, 2 and 0.5.
        Collider[] col = Physics.OverlapBox(transform.position + transform.forward * capsule.radius * transform.localScale.x / 2 + transform.up * capsule.height * transform.localScale.x / 2, new Vector3(capsule.radius * transform.localScale.x, capsule.height * transform.localScale.x / 2, capsule.radius * transform.localScale.x / 2), transform.rotation, LayerMask.GetMask("Food") | LayerMask.GetMask("Building") | LayerMask.GetMask("Player"));
        // Players are eaten only when strictly lower in level, while items need a level no higher
        // than the bot's. Equal-level items are edible, but equal-level players are not.
        for (int i = 0; i < col.Length; i++)
        {
            // 碰撞到玩家
            if (col[i].GetComponent<BasePlayer>() && col[i].GetComponent<BasePlayer>()._CurLevel < otherPlayer._CurLevel)
            {
                // 等级低的玩家被吃
                if (col[i].GetComponent<Player>())
                {
                    // 护盾状态
                    if (col[i].GetComponent<Player>().isInvincible)
                    {
                        // An invincible player is skipped entirely: no effect, no death and no
                        // experience.
                        continue;
                    }
                    // 主角的模型被吃
                    SoundManage.GetInstance().PlayerSound(gameObject, "EatMan", false);
                }

                // 吃的效果
                EatEffect();
                PlayerManage.Instance.BotPlayDead(col[i].gameObject, gameObject.GetComponent<BasePlayer>());
                
                // 吃鸡模式下 生成击杀记录
                if (CreateGame.GameMode == ConstData.GameMode.Chicken)
                {
                    ChickenGameUI.Instance.KillPeopleTips(otherPlayer._CurName, otherPlayer.NameColor, col[i].GetComponent<BasePlayer>()._CurName, col[i].GetComponent<BasePlayer>().NameColor);
                }
                // 增加经验
                otherPlayer._CurExp += GameCache.GetInstance().RoleData[col[i].GetComponent<BasePlayer>()._CurLevel].EatenExp;
            }

            // 碰撞物品
            if (col[i].GetComponent<ModelInfo>() && GameCache.GetInstance().ExpData[col[i].GetComponent<ModelInfo>().ExpId].Level <= otherPlayer._CurLevel)
            {
                otherPlayer._CurExp += GameCache.GetInstance().ExpData[col[i].GetComponent<ModelInfo>().ExpId].Exp;
                EatEffect();
                col[i].GetComponent<ModelInfo>().DestorySelf();
            }
        }

    }

    // 吃到对象的效果
    void EatEffect()
    {
        if (otherPlayer._MouthObj)
        {
            GameObject newObj = Instantiate(otherPlayer._MouthObj);
            Vector3 pos = transform.position;
            pos.y = transform.position.y + transform.localScale.y / 2;
            newObj.transform.position = pos;
            newObj.SetActive(true);
        }
    }

    void OnDrawGizmos()
    {
        
    }

    // 追逐新的target
    protected virtual Transform GetRandomPoint()
    {
        if (walkPoint.Count > 0)
        {
            // Random.Range with ints excludes the upper bound, so any index can be picked. With no
            // points the method returns null.
            newTarget = walkPoint[Random.Range(0, walkPoint.Count)];
            return newTarget;
        }
        return null;
    }
    
    // 发生碰撞
    protected void HitForce()
    {
        Collider[] col = Physics.OverlapBox(transform.position + transform.forward * capsule.radius * transform.localScale.x / 2 + transform.up * capsule.height * transform.localScale.x / 2, new Vector3(capsule.radius * transform.localScale.x, capsule.height * transform.localScale.x / 2, capsule.radius * transform.localScale.x / 2), transform.rotation, LayerMask.GetMask("Player"));
        // n counts hits that are OtherPlayer bots of the same level. The push happens only when
        // more than one other hit remains; for example, 3 hits with 1 same-level bot leaves 2.
        int n = 0;
        for (int i = 0; i < col.Length; i++)
        {
            if (col[i].GetComponent<OtherPlayer>() && col[i].GetComponent<OtherPlayer>()._CurLevel == otherPlayer._CurLevel)
            {
                n++;
            }
        }
        if (col.Length - n > 1)
        {
            // The force points from the current position back to last frame's position and is
            // scaled by the level's Bounciness. The path is then cleared, and the AI pauses for
            // 0.4 seconds.
            rigidbody.AddForce((prePosTemp - transform.position).normalized * GameCache.GetInstance().RoleData[otherPlayer._CurLevel].Bounciness);
            isAddForce = true;
            navMesh.ResetPath();
            Invoke("RunGame", 0.4f);
        }
    }

    // 跟随的方圆
    protected Transform CheckPlayer()
    {
        // 在视野范围里
        Collider[] col = Physics.OverlapSphere(transform.position, checkRadiu, LayerMask.GetMask("Player"));
        // dis also marks whether anything was found; it stays 0 when no lower-level player is in
        // range.
        float dis = 0;
        for (int i = 0; i < col.Length; i++)
        {
            if (col[i].GetComponent<BasePlayer>()._CurLevel < otherPlayer._CurLevel)
            {
                if (dis == 0 || Vector3.Distance(transform.position, col[i].transform.position) < dis)
                {
                    dis = Vector3.Distance(transform.position, col[i].transform.position);
                    newTarget = col[i].transform;
                }
            }
        }

        if (dis != 0)
        {
            // A chase of the same player is dropped once the bot has moved FollowRadius from where
            // the chase began. targetPlayer keeps that player, so it stays rejected until another
            // player becomes the nearest and restarts the chase.
            if (newTarget == targetPlayer)
            {
                // 追随的距离，超过距离放弃追逐
                if (Vector3.Distance(transform.position, prePos) >= otherPlayer.CurAIData.FollowRadius)
                {
                    return null;
                }
                
            }
            else
            {
                targetPlayer = newTarget;
                prePos = transform.position;
            }
            return newTarget;
        }
        return null;
    }

    // 检查食物的方法
    protected Transform CheckFood()
    {
        float dis = 0;
        Collider[] col = Physics.OverlapSphere(transform.position, checkRadiu, LayerMask.GetMask("Food") | LayerMask.GetMask("Building"));
        for (int i = 0; i < col.Length; i++)
        {
            // 排除自身检测
            if (col[i].transform != transform && GameCache.GetInstance().ExpData[col[i].GetComponent<ModelInfo>().ExpId].Level <= otherPlayer._CurLevel)
            {
                // Items farther above or below than the unscaled capsule height are skipped.
                if (Mathf.Abs(col[i].transform.position.y - transform.position.y) <= capsule.height)
                {
                    if (dis == 0 || Vector3.Distance(transform.position, col[i].transform.position) < dis)
                    {
                        dis = Vector3.Distance(transform.position, col[i].transform.position);
                        newTarget = col[i].transform;
                    }
                }

            }
        }
        if (dis != 0)
        {
            return newTarget;
        }
        return null;
    }
}
