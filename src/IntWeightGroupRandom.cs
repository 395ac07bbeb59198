using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Weighted pick among values: a value is picked with probability weight / total weight. Uses
/// UnityEngine.Random, so a seeded Random repeats the picks.
/// </summary>
public class IntWeightGroupRandom<T>
{
    private readonly List<int> _weights = new List<int>();
    private readonly List<T> _values = new List<T>();
    private int _totalWeight;

    /// <summary>
    /// A weight of zero or less is never picked.
    /// </summary>
    public void AddItem(int weight, T value)
    {
        if (weight <= 0)
        {
            return;
        }
        _weights.Add(weight);
        _values.Add(value);
        _totalWeight += weight;
    }

    /// <summary>
    /// The default of T when no item has a weight.
    /// </summary>
    public T Next()
    {
        if (_totalWeight <= 0)
        {
            return default(T);
        }
        var roll = Random.Range(0, _totalWeight);
        for (int i = 0; i < _weights.Count; i++)
        {
            roll -= _weights[i];
            if (roll < 0)
            {
                return _values[i];
            }
        }
        return _values[_values.Count - 1];
    }
}
