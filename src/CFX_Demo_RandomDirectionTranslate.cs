using UnityEngine;

public class CFX_Demo_RandomDirectionTranslate : MonoBehaviour {
	public float speed = 30;
	public bool gravity;
	public Vector3 baseDir = Vector3.zero;
	public Vector3 axis = Vector3.forward;

	private Vector3 dir;

	// Use this for initialization
	void Start () {

		dir = new Vector3(Random.Range(0f,360f),Random.Range(0f,360f),Random.Range(0f,360f)).normalized; //Generate a random vector
		dir.Scale(axis); //Cancel some axes
		// The sum is not normalized again, so the length of baseDir changes the movement speed.
		dir += baseDir; //Add a base direction to the random vector. This gives the final vector direction.
	}
	
	// Update is called once per frame
	void Update () {
		transform.Translate(dir * speed * Time.deltaTime);
		if (gravity) {
			// This is a constant displacement each frame, so the object never accelerates.
			transform.Translate(Physics.gravity * Time.deltaTime);
		}
	}
}
