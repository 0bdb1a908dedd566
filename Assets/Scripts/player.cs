/*
 * A Unity side-scrolling player controller reads the Pad flags each frame and runs one state of a
 * small task machine. It then builds a velocity from walk, jump and gravity terms and writes it to
 * the rigidbody. Collision callbacks set grounded, the slope normal and angle, and the static goal
 * and death flags. Update picks the sprite texture from TEX_LIST by m_AnimNo, which each state
 * sets. SetTask resets the counters on every state change, and death stops the task machine while
 * gravity still applies.
 */
using UnityEngine;

public class player : MonoBehaviour
{
    public AudioClip m_SeJump;
    public AudioClip m_SeShot;
    public AudioClip m_SeStamp;
    public AudioClip m_SeDead;
    public AudioClip m_SeGoal;

    public GameObject m_ShotObj;

    /// <summary>
    /// These are static, so they are shared by all instances and survive scene reloads; Start
    /// clears both.
    /// </summary>
    public static bool m_bGoal = false;
    public static bool m_bDead = false;
    
    /// <summary>
    /// Normal of the current ground contact; Move uses the sign of its x to decide whether walking
    /// goes up or down the slope.
    /// </summary>
    private Vector3 m_housen;

    /// <summary>
    /// A contact counts as ground when its normal is within 40 degrees of straight up.
    /// </summary>
    private float groundedAngle = 40;
    /// <summary>
    /// Upward speed added at takeoff; it decays by 4 per second, so one jump pushes for 1.5
    /// seconds.
    /// </summary>
    private float m_JumpPower = 6;

    /// <summary>
    /// Indexed by m_AnimNo: 0-1 walk, 2 jump, 3 stand shot, 4-5 jump shot, 6-7 walk shot, 8 fall;
    /// slot 9 is never loaded.
    /// </summary>
    private Texture2D[] TEX_LIST = new Texture2D[10];
    public static float m_angle = 0;

    /// <summary>
    /// Downward speed that grows by 8 per second and is zeroed on frames that end grounded.
    /// </summary>
    private float m_gravity = 0;

    private Vector3 m_MovePos;

    private bool grounded = false;

    private float m_Jump = 0;

    private bool m_Direction = true;

    /// <summary>
    /// State for Main: 0 normal, 1-2 damage (empty), 3 jump, 4 fall, 5 stand shot, 6 jump shot, 7
    /// walk shot, 8 second jump.
    /// </summary>
    private int m_TaskIndex = 0;
    private float m_TaskCount = 0;


    private int m_AnimNo = 0;
    private float m_AnimCount = 0;


    private Vector3 m_StartPos = new Vector3();
    /// <summary>
    /// States that fix their own frame overwrite the reset m_AnimNo on their first run.
    /// </summary>
    private void SetTask(int no)
    {
        m_TaskIndex = no;
        m_TaskCount = 0;
        m_AnimNo = 0;
        m_AnimCount = 0;
    }

	// Use this for initialization
	void Start ()
    {

        m_bDead = false;
        // The goal sets timeScale to 0.5 and it persists across loads, so it is restored here.
        Time.timeScale = 1.0f;
        m_bGoal = false;
        m_Jump = 0;
        m_gravity = 0;
        m_Direction = true;
        TEX_LIST[0] = (Texture2D)Resources.Load("player/player_right_walk1");
        TEX_LIST[1] = (Texture2D)Resources.Load("player/player_right_walk2");
        TEX_LIST[2] = (Texture2D)Resources.Load("player/player_right_jump");
        TEX_LIST[3] = (Texture2D)Resources.Load("player/player_right_shot");
        TEX_LIST[4] = (Texture2D)Resources.Load("player/player_right_jumpshot");
        TEX_LIST[5] = (Texture2D)Resources.Load("player/player_right_jumpshot");
        TEX_LIST[6] = (Texture2D)Resources.Load("player/player_right_walkshot1");
        TEX_LIST[7] = (Texture2D)Resources.Load("player/player_right_walkshot2");
        TEX_LIST[8] = (Texture2D)Resources.Load("player/player_right_fall");
        SetTask(0);

        

        m_StartPos = transform.position;
	}
	void OnCollisionEnter(Collision collision)
    {
 
        
        // The m_bGoal guard keeps the goal sound and slowdown from repeating on later contacts.
        if (collision.gameObject.tag == "Star"&&m_bGoal==false)
        {
            AudioSource.PlayClipAtPoint(m_SeGoal, transform.position);
            Time.timeScale = 0.5f; 
            m_bGoal = true;
        }
        if (collision.gameObject.tag == "Map")
        {
            GameObject camera_current = GameObject.FindGameObjectWithTag("MainCamera");
            camera_current.GetComponent<CameraControl>().SetCurrentFloor(collision.gameObject);
        }
        if (collision.gameObject.tag == "deadzone")
        {
            AudioSource.PlayClipAtPoint(m_SeDead, transform.position);
            m_bDead = true;
        }

        // Touching ground cancels any leftover jump push; the first qualifying contact is enough.
        foreach (var contact in collision.contacts)
        {
            float _angle = Vector3.Angle(contact.normal, Vector3.up);

            if (_angle < groundedAngle)
            {
                m_Jump = 0;
                return;
            }

        }
    }
    void OnCollisionStay(Collision collision)
    {

        // Parenting to the block carries the player along with it; OnCollisionExit undoes this.
        if (collision.gameObject.tag == "MoveBlock")
        {
            transform.parent = collision.gameObject.transform;
        }
        foreach (var contact in collision.contacts)
        {
            float _angle = Vector3.Angle(contact.normal, Vector3.up);

            if (_angle < groundedAngle)
            {
                m_housen = contact.normal;
                m_angle = _angle;

                 grounded = true;


                return;
            }

        }
    }
    /// <summary>
    /// Leaving any collider clears grounded, even while another is still touched; OnCollisionStay
    /// sets it again on the next physics step.
    /// </summary>
    void OnCollisionExit()
    {
        transform.parent = null;
        grounded = false;

    }


    /// <summary>
    /// Later SetTask calls win within a frame, so falling overrides a shot or jump whenever
    /// grounded is false.
    /// </summary>
    void TaskNormal()
    {
        if (MoveCommand())
        {

            // At 40 per second the frame flips every 6/40 = 0.15 s between walk frames 0 and 1.
            m_AnimCount += Time.deltaTime * 40;
            if (m_AnimCount > 6)
            {
                m_AnimCount = 0;
                m_AnimNo++;
                m_AnimNo %= 2;
            }

        }
        if (ShotCommand())
        {
            SetTask(5);
        }
        if (JumpCommand())
        {
            SetTask(3);
        }
        if (grounded == false)
        {
            SetTask(4);
        }
    }
    void TaskDamageRight()
    {
    }
    void TaskDamageLeft()
    {
    }
    void TaskJump()
    {
        m_AnimNo = 2;
        MoveCommand();

        // The timer gives 0.1 s of grace so the takeoff contact does not end the jump at once.
        if (m_TaskCount > 1 && grounded)
        {
            SetTask(0);
        }
        m_TaskCount += Time.deltaTime * 10;
        if (ShotCommand())
        {
            SetTask(6);
        }
        // A second press leads to task 8, which has no JumpCommand, so only one extra jump is
        // possible.
        if (JumpCommand())
        {
            SetTask(8);
        }
    }
    void TaskFall()
    {
        m_AnimNo = 8;
        MoveCommand();

        if (grounded)
        {
            SetTask(0);
        }
        m_TaskCount += Time.deltaTime * 10;
        if (ShotCommand())
        {
            SetTask(6);
        }
    }
    /// <summary>
    /// The shot pose lasts 10/40 = 0.25 s after the last shot, then hands over to fall, which
    /// returns to normal on ground.
    /// </summary>
    void TaskStandShot()
    {
        m_AnimNo = 3;
        m_TaskCount += Time.deltaTime * 40;
        if (m_TaskCount > 10)
        {
            SetTask(4);
        }

        if (ShotCommand())
        {
            m_TaskCount = 0;
        }
        if (MoveCommand())
        {
            SetTask(7);
            
        }

    }
    void TaskJumpShot()
    {
        // Scaling gravity once per frame and dropping the jump push makes the player hover for up
        // to 20/40 = 0.5 s while shooting.
        m_gravity *= 0.6f;
        m_Jump = 0;
        m_AnimNo = 4;
        m_TaskCount += Time.deltaTime * 40;
        if (m_TaskCount > 20)
        {
            SetTask(4);
        }
        MoveCommand();
        if (ShotCommand())
        {
            m_TaskCount = 0;
        }
        if (grounded)
        {
            SetTask(0);
        }
    }

    void TaskWalkShot()
    {
        // The walk-shot frames are set only when the state starts; ShotCommand sets the timer to
        // 1, so refiring does not restart the animation.
        if (m_TaskCount == 0)
        {
            m_AnimNo = 6;
        }
        m_AnimCount += Time.deltaTime * 40;
        if (m_AnimCount > 6)
        {
            m_AnimCount = 0;
            m_AnimNo++;
            if(m_AnimNo==8)
            m_AnimNo=6;

        }
        m_TaskCount += Time.deltaTime * 40;

        if (!MoveCommand())
        {
            SetTask(5);
        }

        if (ShotCommand())
        {
            m_TaskCount = 1;
        }

        if (m_TaskCount > 10)
        {
            SetTask(0);
        }
        
    }

    void Task2DanJump()
    {
        m_AnimNo = 2;
        MoveCommand();

        if (m_TaskCount > 1 && grounded)
        {
            SetTask(0);
        }
        m_TaskCount += Time.deltaTime * 10;
        if (ShotCommand())
        {
            SetTask(6);
        }
    }

    /// <summary>
    /// Clearing gravity makes every jump start from the full m_JumpPower.
    /// </summary>
    bool JumpCommand()
    {
        if (Pad.m_bA == true)
        {
            m_gravity = 0;
            m_Jump = m_JumpPower;
            AudioSource.PlayClipAtPoint(m_SeJump, transform.position);
            return true;
        }
        return false;
    }

    /// <summary>
    /// The factor 0.02 turns ±180 into ±3.6. On a 30 degree slope this gives x of about ±3.12 and y
    /// of ±1.8, with the sign of m_housen.x deciding the y direction.
    /// </summary>
    void Move(float speed)
    {
        speed *= 0.02f;
        float radian = m_angle * 3.141592f / 180;
        m_MovePos.x = Mathf.Cos(radian) * speed;

        if (m_housen.x > 0)
        {
            m_MovePos.y = -Mathf.Sin(radian) * speed;
        }
        else
        {
            m_MovePos.y =  Mathf.Sin(radian) * speed;
        }
        // Downhill y is doubled, so on that slope -1.8 becomes -3.6.
        if (m_MovePos.y < 0)
        {
            m_MovePos.y *= 2;
        }
      
    }

    /// <summary>
    /// Right is checked first and moves toward negative x while facing stays true.
    /// </summary>
    bool MoveCommand()
    {
        if (Pad.m_bRight == true)
        {
            m_Direction = true;
            Move(-180);
            return true;
        }
       
        if (Pad.m_bLeft == true)
        {
            m_Direction = false;
            Move(180);
            return true;
        }
        return false;
    }

    /// <summary>
    /// The shot spawns 0.5 units to the facing side and gets a 40-unit impulse the same way.
    /// </summary>
    bool ShotCommand()
    {
        if (Pad.m_bB == true)
        {
            if (m_Direction)
            {
                GameObject shot = (GameObject)Instantiate(m_ShotObj, transform.position + new Vector3(-0.5f, 0, 0), Quaternion.identity);

                // 球の速力を与えます。
                shot.rigidbody.AddForce(new Vector3(-40, 0, 0), ForceMode.Impulse);
            }
            else
            {
                GameObject shot = (GameObject)Instantiate(m_ShotObj, transform.position + new Vector3(0.5f, 0, 0), Quaternion.identity);

                // 球の速力を与えます。
                shot.rigidbody.AddForce(new Vector3(40, 0, 0), ForceMode.Impulse);
            }
                AudioSource.PlayClipAtPoint(m_SeShot, transform.position);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Once dead, no state runs and input is ignored.
    /// </summary>
    void Main()
    {
        if(m_bDead)
        {
            return;
        }
        switch (m_TaskIndex)
        {
            case 0:
                TaskNormal();
                break;
            case 1:
                TaskDamageRight();
                break;
            case 2:
                TaskDamageLeft();
                break;
            case 3:
                TaskJump();
                break;
            case 4:
                TaskFall();
                break;
            case 5:
                TaskStandShot();
                break;
            case 6:
                TaskJumpShot();
                break;
            
            case 7:
                TaskWalkShot();
                break;
            case 8:
                Task2DanJump();
                break;

                
        }
    }

    void Collsion()
    {
    }

	// Update is called once per frame
	void Update ()
    {
        // The texture comes from the previous frame's m_AnimNo, so a state change shows one frame
        // later.
        renderer.material.mainTexture = TEX_LIST[m_AnimNo];
        // Clearing the vector means only this frame's Move feeds the velocity.
        m_MovePos.x = 0;
        m_MovePos.y = 0;
        m_MovePos.z = 0;

        Main();

        Vector3 euler = new Vector3(90, 0, 0);
        if (m_Direction)
        {
            euler.y = 0;

        }
        else
        {
            euler.y = 180;
        }
        // Rotates gradually toward facing: y of 0 or 180 on top of the fixed 90 degree x tilt.
        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(euler), Time.deltaTime * 10);

        if (m_Jump > 0)
        {
            m_Jump -= Time.deltaTime * 4;
        }
        else
        {
            m_Jump = 0;
        }
        m_gravity += Time.deltaTime * 8;
  
        // After a jump, at 0.5 s gravity is 4 and the push is 4, so vertical speed is 0, the top
        // of the arc.
        m_MovePos.y -= m_gravity;
        m_MovePos.y += m_Jump;
        rigidbody.velocity = m_MovePos;
        
        // Zeroing after use keeps a single frame of downward pull on the ground, holding contact.
        if (grounded == true)
        {
            m_gravity = 0;
        }
        else
        {
            // In the air the angle resets, so Move goes purely horizontal.
            m_angle = 0;
        }
        Collsion();
        // Pinning z keeps the player on the 2D plane.
        Vector3 pos = transform.position;
        pos.z = 0;
        transform.position= pos;

   }
}
