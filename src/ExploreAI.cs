/*
 * Makes a bot explore the map using its own list of unvisited walk points, removing each one it
 * reaches while wandering. The target order is food, then an unvisited point, then a smaller
 * player, then any walk point. While unvisited points remain, players are never chased, because a
 * point is always found first.
 */
using System.Collections.Generic;
using UnityEngine;
// 探索式地图 Ai行为
public class ExploreAI : BaseAI
{
    List<Transform> newWalkPoint;
    protected override Transform CheckTarget()
    {
        // 检查吃的目标
        newTarget = CheckFood();
        if (newTarget != null)
            return newTarget;

        // 检查随机位置
        newTarget = GetRandomPoint();
        if (newTarget != null)
        {
            isRandom = true;
            return newTarget;
        }
        //检查追随对象
        newTarget = CheckPlayer();
        if (newTarget != null)
            return newTarget;

        // 随机找个位置
        newTarget = base.GetRandomPoint();
        isRandom = true;
        return newTarget;
    }

    protected override void OnStart()
    {
        newWalkPoint = new List<Transform>();
        // Uses a separate copy so that visiting points does not empty the shared walkPoint list
        // that base GetRandomPoint draws from.
        for (int i = 0; i < walkPoint.Count; i++)
        {
            newWalkPoint.Add(walkPoint[i]);
        }
        target = GetRandomPoint();
        isRandom = true;
    }



    protected override void OnUpdate()
    {
        CheckTarget();
        if (!target || (target != newTarget && !isRandom || !target.gameObject.activeSelf))
        {
            target = newTarget;
            SetDestination(target);
        }
        // 随机的时候 直接看是否能碰到目标
        if (isRandom && newWalkPoint.Count > 0)
        {
            if (CheckFood())
            {
                SetDestination(target = CheckFood());
            }
        }
        if (navMesh.enabled && target != null && navMesh.remainingDistance <= 0.2f)
        {
            // Reached points are removed only when they were wander targets.
            if (isRandom && newWalkPoint.Contains(target))
            {
                newWalkPoint.Remove(target);
            }
            isRandom = false;
            target = CheckTarget();
            SetDestination(target);
        }
    }

    // 新的位置可同行点
    protected override Transform GetRandomPoint()
    {
        if (newWalkPoint.Count > 0)
        {
            newTarget = newWalkPoint[Random.Range(0, newWalkPoint.Count)];
            return newTarget;
        }
        return null;
    }
}
