/*
 * Caches the CarYPos component from the parent transform at startup; Update does nothing.
 */
using UnityEngine;

public class ShadowBehavior : MonoBehaviour {
	CarYPos        carYposScript;

	void Start() {
		carYposScript = this.transform.parent.GetComponent<CarYPos>();
	}// END Start()

	void Update() {
	}// END Update()
}
