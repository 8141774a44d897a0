/*
 * Component that also runs in edit mode; its OnEnable and Update bodies are empty.
 */
using UnityEngine;

[ExecuteInEditMode]
public class BindBackgroundValues : MonoBehaviour {
	
	void OnEnable () {
	}

	void Update () {
	}
}
