using UnityEngine;

public class uvscroll : MonoBehaviour {
    private float u;
    private float v;
	// Use this for initialization
	void Start () {

        u = 0.0f;
        v = 0.0f;
	
	}
	
	// Update is called once per frame
	void Update () {

        Material material = this.gameObject.renderer.material;

         // Scrolls 0.01 per frame; an offset of 1.0, one texture width, takes 100 frames.
         u += 0.01f;

        material.SetTextureOffset("_MainTex", new Vector2(u,0.0f));

	}
}
