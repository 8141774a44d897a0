using UnityEngine;

[ExecuteInEditMode]
public class BindDefaultFontValues : MonoBehaviour {

	void OnEnable () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
