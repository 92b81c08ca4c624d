/*
 * Returns a random gem value from 2 to 9, ignoring both arguments.
 */
using UnityEngine;

internal class BasicGemValueCalculator : IGemValueCalculator {
    public int GetValue(string id, GemType gemType) {
        return Random.Range(2, 10);
    }
}
