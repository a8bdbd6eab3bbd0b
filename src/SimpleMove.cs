using UnityEngine;

/// <summary>
/// Moves the object forward in local space at MSpeed units per second.
/// </summary>
public class SimpleMove : MonoBehaviour {

	public float MSpeed = 10;
	
	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		transform.Translate(Vector3.forward * MSpeed * Time.deltaTime);
	}
}
