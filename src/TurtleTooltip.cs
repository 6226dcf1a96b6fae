/*
 * Copies the "cdr" attribute's Mult into the Flat part of a "turtleHaste" attribute, once at start
 * and again whenever "cdr" changes.
 */
using UnityEngine;

public class TurtleTooltip : MonoBehaviour {
	private AttributeController attributeController;
	
	private void Awake() => attributeController = gameObject.GetComponentPlugged<AttributeController>();

	private void Start() => UpdateAttributes();

	private void OnEnable() => attributeController.OnAttributeChange += UpdateAttributes;
	private void OnDisable() => attributeController.OnAttributeChange -= UpdateAttributes;
	
	private void UpdateAttributes(string attKey) {
		// Other keys, including "turtleHaste" itself, are ignored.
		if (attKey != "cdr") return;
		UpdateAttributes();
	}
	private void UpdateAttributes() {
		attributeController.SetAttribute("turtleHaste", new AttributeValue {Flat = attributeController.GetAttribute("cdr").Mult});
	}
}
