/*
 * Turns the object's Collider off and straight back on once in Start; Update does nothing.
 */
using UnityEngine;

public class ColliderBandingRayCast : MonoBehaviour {
	// Use this for initialization
    //射线检测需要在coillider启用时检测
	void Start () {
        Collider coli = gameObject.GetComponent<Collider>();
        coli.enabled = false;
        coli.enabled = true;
	}
    void Update()
    {
    }
}
