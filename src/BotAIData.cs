/*
 * Holds one bot behaviour record as settable integers keyed by id: level, speed, sensing radii,
 * probabilities, flee distance and eat-collision count.
 */
using System;
using UnityEngine;

#pragma warning disable 414, 3021

[Serializable]
public class BotAIData
{
    public int id { get; set; }

    public int Type { get; set; }

    public int Level { get; set; }

    public int Speed { get; set; }

    public int JudgeRadius { get; set; }

    public int FollowRadius { get; set; }

    public int EatProb { get; set; }

    public int FleeDist { get; set; }

    public int CollisionProb { get; set; }

    public int EatColTimes { get; set; }
}
