/*
 * A projectile flies until it touches a Map, Star or KataiBlock object and then drops under
 * rigidbody gravity; Star and KataiBlock hits also play m_Se. It destroys itself after 200 frames.
 */
using UnityEngine;

public class shot : MonoBehaviour
{
    public AudioClip m_Se;

    /// <summary>
    /// Counts frames, not seconds, so the lifetime depends on frame rate: about 3.3 s at 60 fps.
    /// </summary>
    private int m_timer;
    private float m_gravity;
    private bool m_hitflag;
	// Use this for initialization
	void Start ()
    {
        m_timer = 0;
        m_hitflag = false;
	}
    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "Map" )
        {
            m_hitflag = true;
        }
        if (collision.gameObject.tag == "Star" || collision.gameObject.tag == "KataiBlock" )
        {
            AudioSource.PlayClipAtPoint(m_Se, transform.position);
            m_hitflag = true;
        }
      
    }
	// Update is called once per frame
	void Update ()
    {
        m_timer++;

        if (m_hitflag)
        {
            
            // Gravity switches on only after a hit.
            rigidbody.useGravity = true;
        }

        if (m_timer > 200)
        {
            Destroy(gameObject);
            Destroy(this);
        }
        
	}
}
