using UnityEngine;

public class timerdelete : MonoBehaviour
{
    private float timer;
	// Use this for initialization
	void Start () {
        // Seconds of scaled time. The goal slowdown stretches this to 20 real seconds.
        timer = 10.0f;
        
	}
	
	// Update is called once per frame
	void Update () {
        timer -= Time.deltaTime;
        
        if (timer < 0)
        {
            Destroy(gameObject);

        }

	}
}
