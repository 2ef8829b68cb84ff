using UnityEngine;
using UnityEngine.SceneManagement;

public class Restarter : MonoBehaviour {

	float timer = 0.25f;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if (timer > 0) timer -= Time.deltaTime;
		else {
			SceneManager.LoadScene("Loading");
		}
	}
}
