/*
 * Drives a bot in achievement mode. The target order is the nearest smaller player in range, then
 * edible food, then a random walk point. A new target is chosen again on arrival within 0.2.
 */
using UnityEngine;
//吃食物(成就模式下的Ai)
public class AchievementAI : BaseAI
{

    protected override void OnStart()
    {
        target = CheckTarget();
    }
    
    protected override void OnUpdate()
    {
        CheckTarget();
        // && binds tighter than ||, so an inactive target is replaced even when the fresh choice
        // is a random point, while an active target is replaced only by a player or food.
        if (!target || (target != newTarget && !isRandom || !target.gameObject.activeSelf))
        {
            target = newTarget;
            SetDestination(target);
        }

        if (target != null && navMesh.remainingDistance <= 0.2f)
        {
            isRandom = false;
            target = CheckTarget();
            SetDestination(target);
        }
    }

    protected override Transform CheckTarget()
    {
        newTarget = CheckPlayer();
        if (newTarget != null)
        {
            isRandom = false;
            return newTarget;
        }
        newTarget = CheckFood();
        if (newTarget != null)
        {
            isRandom = false;
            return newTarget;
        }
        newTarget = GetRandomPoint();
        isRandom = true;
        return newTarget;
    }
}
