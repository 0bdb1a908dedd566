/*
 * Runs a stage-select screen. While no stage is chosen, a mouse press or tap is hit-tested against
 * nine GUI textures; a hit plays a sound, stores the texture's index and sets m_flag. Once set,
 * further presses are ignored and elapsed seconds accumulate in m_count until past 0.3, when the
 * scene named in strlist at that index loads. The Android Escape key and the BACK button return to
 * the title scene.
 */
using UnityEngine;
using System;
[System.Serializable]
public class stageselect : MonoBehaviour {
	public int[] array1 = new int[5];
	public int[] array2 = new int[]{1,2,3,4,5,6};
	
	public GUITexture obj1;
	public GUITexture obj2;
	public GUITexture obj3;
	public GUITexture obj4;
	public GUITexture obj5;
	public GUITexture obj6;
	public GUITexture obj7;
	public GUITexture obj8;
	public GUITexture obj9;
	
	public AudioClip m_Se;
	
	
	public bool m_flag = false;
	public float m_count = 0.0f;
	public int m_no;
	
	public String[] strlist = new String[10];
	public GUITexture[] objlist = new GUITexture[10];
	public void Start () {
		objlist[0] = obj1;
		objlist[1] = obj2;
		objlist[2] = obj3;
		objlist[3] = obj4;
		objlist[4] = obj5;
		objlist[5] = obj6;
		objlist[6] = obj7;
		objlist[7] = obj8;
		objlist[8] = obj9;
		
		strlist[0] = "stg1";
		strlist[1] = "stg2";
		strlist[2] = "stg3";
		strlist[3] = "stg4";
		strlist[4] = "stg5";
		strlist[5] = "stg6";
		strlist[6] = "stg7";
		strlist[7] = "stg8";
		strlist[8] = "stg9";
		strlist[9] = "stg7";
	}
	
	public void Update () {
		
		
				if (Application.platform == RuntimePlatform.Android) {
		if (Input.GetKey (KeyCode.Escape)) {
			Application.LoadLevel ("title");
		}
				}
		if (m_flag == false) {
			if (Input.GetMouseButtonDown (0)) {
				int X = (int)Input.mousePosition.x;
				int Y = (int)Input.mousePosition.y;
				Vector3 tapPoint = new Vector3 ();
				tapPoint.x = X;
				tapPoint.y = Y;
				
				// Every texture is tested, so if several overlap the tap, the highest index hit is
				// the one kept.
				for (int i = 0; i < 9; i++) {
					
					if (objlist[i].HitTest (tapPoint, Camera.main)) {	
						AudioSource.PlayClipAtPoint (m_Se, new Vector3 (0, 1, -10));
						
						
						m_no = i;
						
						m_flag = true;
					}
				}
				
			}
		}
		if (m_flag == true) {
			m_count += 1.0f * Time.deltaTime;
			if (m_count > 0.3f) {
				
				Application.LoadLevel (strlist[m_no]);
			}
		}
	}
	public void AutoResize (int screenWidth,int screenHeight){
		// Maps the 1280x800 design space onto the real screen; on 1920x1200 both ratios are 1.5,
		// so the BACK rect still lands in the bottom-right corner.
		Vector2 resizeRatio = new Vector2(Screen.width / UnityScript.Lang.UnityBuiltins.parseFloat(screenWidth), Screen.height / UnityScript.Lang.UnityBuiltins.parseFloat(screenHeight));
		GUI.matrix = Matrix4x4.TRS(Vector3.zero,Quaternion.identity,new Vector3(resizeRatio.x, resizeRatio.y, 1.0f));
	}
	public void OnGUI () {
		AutoResize (1280,800);
		if(GUI.Button(new Rect(1180,750,100,50),"BACK")){
			Application.LoadLevel("title");
		}
		
	}
}
