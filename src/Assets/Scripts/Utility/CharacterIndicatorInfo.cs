/*
 * Holds one inspector-set character string; no behaviour of its own.
 */
using UnityEngine;

public class CharacterIndicatorInfo : MonoBehaviour {
    public string character;
}
