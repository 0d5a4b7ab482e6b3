/*
 * Declares four quality tiers, whose underlying values run from zero to three in declared order.
 */
using UnityEngine;

public enum Quality
{
    Base,
    Prof,
    Legend,
    Secret
}
