using UnityEngine;

[ExecuteInEditMode]
public class BindTitleValues : MonoBehaviour {

	public bool fontSize = true;
	public bool effectStyle = true;

	void OnEnable ()
	{
	}

	// Update is called once per frame
	void Update()
	{
	}
}
