using UnityEngine;

public class Pad : MonoBehaviour
{
    public static bool m_bRight = false;
    public static bool m_bLeft = false;
    public static bool m_bA = false;
    public static bool m_bB = false;

	// Update is called once per frame
	void Update ()
    {
        m_bRight = Input.GetKey(KeyCode.RightArrow);
        m_bLeft = Input.GetKey(KeyCode.LeftArrow);
        // Jump (A) and shot (B) are set only on the frame their key goes down.
        m_bA = Input.GetKeyDown(KeyCode.Z);
        m_bB = Input.GetKeyDown(KeyCode.X);
	}
}
