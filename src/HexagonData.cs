/*
 * Holds level, experience, coin and score values as doubles; expRate gives experience progress
 * clamped to 0–1, or 0 when maxExp is 0.
 */
using UnityEngine;

public class HexagonData
{
    public int level;
    public double exp;
    public double maxExp;
    public double coin;
    public double maxCoin;
    public double score;
    public double bestScore;

    public float expRate
    {
        get
        {
            if (maxExp == 0)
            {
                return 0;
            }
            return Mathf.Clamp01((float)(exp / maxExp));
        }
    }
}
