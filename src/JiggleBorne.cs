/*
 * Nudges the object once at start by a random offset of up to jiggleFactor.
 */
using UnityEngine;

public class JiggleBorne : MonoBehaviour {
	[SerializeField] private float jiggleFactor = 0.05f;

	private void Start() {
		transform.position += (Vector3)Random.insideUnitCircle * jiggleFactor;
	}
}
