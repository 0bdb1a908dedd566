using UnityEngine;

public class CameraControl : MonoBehaviour
{
    private GameObject m_Player;
    private GameObject m_CurrentFloor;
    private float m_Height;

	// Use this for initialization
	void Start ()
    {
        m_Player = GameObject.FindGameObjectWithTag("Player");
        m_Height = transform.position.y - m_Player.transform.position.y;
	}

    public void SetCurrentFloor(GameObject floor)
    {
        m_CurrentFloor = floor;
    }

	// Follows the player in x; y eases toward the current floor plus the starting height.
	void LateUpdate ()
    {
        Vector3 pos = transform.position;
        pos.x = m_Player.transform.position.x;
        if (m_CurrentFloor != null)
        {
            pos.y += (m_CurrentFloor.transform.position.y + m_Height - pos.y) * Time.deltaTime * 4;
        }
        transform.position = pos;
	}
}
