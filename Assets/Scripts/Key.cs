using UnityEngine;

[System.Serializable]
public class Key : MonoBehaviour {
	
	// Use this for initialization
	public void Start () {
	
	}
	
	// Update is called once per frame
	public void Update () {
		// Only checked on Android, where the back key arrives as Escape.
		if(Application.platform == RuntimePlatform.Android){
			if(Input.GetKey(KeyCode.Escape)){
				Application.LoadLevel("title");
			}
		}
	}
}
