/*
 * Orbits a camera around a look target using the device gyroscope. Once Startup records the camera
 * pose and a reference attitude, each Update turns the yaw change into an orbit angle around the
 * target and the pitch change into a small height shift. Revert restores the recorded pose and
 * stops the updates. Update does nothing until Startup has set m_start.
 */
using UnityEngine;

public class Test_Belbenix_Gyro : MonoBehaviour
{
    [SerializeField]Camera m_cam;
    [SerializeField]Transform m_tarns_look;
    [SerializeField]float m_delta_rateX = 1.4f;
    [SerializeField]float m_delta_rateY = 2.0f;
    bool m_start = false;
    Vector3 m_default_pos;
    Quaternion m_default_rot;
    Quaternion m_default_gyro;
    Vector3 m_default_euler;
    Vector3 m_lookat_pos;
    float m_rot_x = 0.0f;
    float m_rot_y = 0.0f;
    float m_rot_x_limited = 0.0f;
    float m_rot_x_pre;

    float LIMIT_X_MIN = -10.0f;
    float LIMIT_X_MAX = 10.0f;

	void Start () {
        Input.gyro.enabled = true;			
	}
	

    void Startup()
    {
        m_default_pos = m_cam.transform.position;
        m_default_rot = m_cam.transform.rotation;

        m_default_gyro = Input.gyro.attitude;
        m_default_euler = m_default_gyro.eulerAngles;
        m_rot_x_pre = m_default_euler.x;

        m_rot_x_limited = 0.0f;
        // The look point takes the camera's start height, so the orbit offset lies in the
        // horizontal plane.
        m_lookat_pos = new Vector3(m_tarns_look.position.x,
                                         m_cam.transform.position.y,
                                         m_tarns_look.position.z);
        m_start = true;
    }
    void Revert()
    {
        m_cam.transform.position = m_default_pos;
        m_cam.transform.rotation = m_default_rot;
        m_start = false;
    }


	void Update () {		    
        if(!m_start)return;

        var current_gyro = Input.gyro.attitude;
        var current_euler = current_gyro.eulerAngles;
               
        // Euler x wraps between 0 and 360, so a jump of more than 300 between frames means a wrap.
        // For example, going from 359 to 1 adds 360, which keeps the accumulated delta continuous.
        if (Mathf.Abs(current_euler.x - m_rot_x_pre) > 300.0f)
        {
            if (m_rot_x_pre > 300.0f)
            {
                m_rot_x_limited += 360.0f;
            }
            else
            {
                m_rot_x_limited -= 360.0f;
            }
        }
        m_rot_x_pre = current_euler.x;        

        var delta_euler = current_euler - m_default_euler;
        delta_euler.x = delta_euler.x + m_rot_x_limited;
        // With m_rot_x at zero, clamping to ±10 degrees keeps the camera within 10 * 1.4 * 0.05 =
        // 0.7 units of its start height.
        delta_euler.x = Mathf.Clamp(delta_euler.x, LIMIT_X_MIN, LIMIT_X_MAX);

        var rot_x = (delta_euler.x + m_rot_x) * m_delta_rateX;
        var rot_y = (delta_euler.y + m_rot_y) * m_delta_rateY;

        // Height is set first because RotationY3DView keeps the camera's current y.
        PositionY3DView(rot_x);
        // The 180-degree offset with zero gyro change gives rx = -vec.x, rz = -vec.z, placing the
        // camera back at its start offset relative to the look target.
        RotationY3DView(rot_y + 180.0f);
	}

    void RotationY3DView(float rot_y)
    {        
        // The rotation uses the offset from the start position and adds it to the look point,
        // so the orbit is around the look target.
        var vec = m_lookat_pos - m_default_pos;
        var angle = rot_y * Mathf.PI / 180;
        var cos = Mathf.Cos(angle);
        var sin = Mathf.Sin(angle);
        // Rotates the start offset by the angle in the x-z plane.
        var rx = vec.x * cos - vec.z * sin;
        var rz = vec.x * sin + vec.z * cos;
        var pos = new Vector3(m_lookat_pos.x + rx,
                            m_cam.transform.position.y,
                             m_lookat_pos.z + rz);        
        m_cam.transform.position = pos;
        m_cam.transform.rotation = Quaternion.LookRotation((m_lookat_pos - pos).normalized);      
    }

    void PositionY3DView(float rot_x)
    {        
        m_cam.transform.position = new Vector3(  m_cam.transform.position.x,                                            
                                                 m_default_pos.y + rot_x * 0.05f,
                                                  m_cam.transform.position.z);
    }
}
