/*
 * Gives a fruit object a coin value and a flag telling whether that coin was collected.
 */
using UnityEngine;

public class FruitParticle : MonoBehaviour {
    public int coin;
    public bool isGetCoin;
}
