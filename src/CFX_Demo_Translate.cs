using UnityEngine;

public class CFX_Demo_Translate : MonoBehaviour {
	public float speed = 30;
	public bool gravity;
	public Vector3 rotation = Vector3.forward;
	public Vector3 axis = Vector3.forward;

	private Vector3 dir;

	// Use this for initialization
	void Start () {

		dir = new Vector3(Random.Range(0f,360f),Random.Range(0f,360f),Random.Range(0f,360f)); //Generate a random vector
		dir.Scale(rotation); //Cancel some axes
		transform.localEulerAngles = dir; //rotation for the ray object
	}
	
	// Update is called once per frame
	void Update () {

		// Moves along axis in local space, so the random starting rotation sets the world
		// direction.
		transform.Translate(axis * speed * Time.deltaTime, Space.Self); //This is the ray translate move.
	}
}
