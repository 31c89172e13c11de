/*
 * A free-fly camera. WASD, the arrow keys and the scroll wheel move it, middle-mouse or
 * single-touch drags on the lower half of the screen pan it, and right-mouse drags rotate it. Each
 * drag stores the previous pointer position in its own field, and the zero vector means no earlier
 * sample, so the first frame of a drag only records the position. All movement is summed into one
 * vector and applied once per frame along the camera's local axes.
 */
using UnityEngine;

public class TESTCamera : MonoBehaviour
{

    public float m_speed = 100;
    public float m_rot_speed = 10;

    /// <summary>
    /// Previous pointer position for the rotation drag; zero until the right button has been held
    /// for one frame.
    /// </summary>
    Vector3 m_mouse_prepos = Vector3.zero;
    /// <summary>
    /// Previous pointer position for the pan drag; zero means no sample yet.
    /// </summary>
    Vector3 m_mouse_prepos2 = Vector3.zero;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update() 
    {
        //移動
        //////////////////
        Vector3 _vec = Vector3.zero;
        var _whheel = Input.GetAxis("Mouse ScrollWheel");
        var _mousepos = Input.mousePosition;

        if (Input.touchCount == 1)
        {
            // With exactly one touch, that touch replaces the mouse position for both panning and
            // rotation.
            _mousepos = Input.GetTouch(0).position;
        }

        if (Input.GetMouseButton(2) || Input.touchCount == 1)
        {
            // Screen y starts at the bottom, so only the lower half pans; in the upper half the
            // sample is reset, and coming back down starts a fresh drag.
            if (_mousepos.y < Screen.height / 2)
            {
                if (m_mouse_prepos2.sqrMagnitude > 0)
                {
                    var _diff = _mousepos - m_mouse_prepos2;
                    _vec += Vector3.up * -_diff.y;
                    _vec += Vector3.right * -_diff.x;
                    // The pan delta is scaled by deltaTime here and again at Translate. For
                    // example, a 10 pixel drag at 0.02 s per frame gives -0.2 here, then
                    // -0.2*0.02*100 = -0.4 units.
                    _vec *= Time.deltaTime;
                }
                m_mouse_prepos2 = _mousepos;
            }
            else
            {
                m_mouse_prepos2 = Vector3.zero;
            }
        }
        else
        {
            m_mouse_prepos2 = Vector3.zero;
        }

        // Scrolling up counts as forward and scrolling down counts as back.
        if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow) || _whheel > 0)//WASDで前後左右
        {
            _vec += Vector3.forward;
        }

        if (Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow) || _whheel < 0)
        {
            _vec += Vector3.back;
        }

        if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow))
        {
            _vec += Vector3.left;
        }

        if (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow))
        {
            _vec += Vector3.right;
        }

        // Translate uses local space by default, so forward is the way the camera faces.
        this.transform.Translate(_vec * Time.deltaTime * m_speed);
        ////////////////////////

        //カメラ回転
        ///////////////////////
        if (Input.GetMouseButton(1))
        {
            if (m_mouse_prepos.sqrMagnitude > 0)
            {
                var _diff = _mousepos - m_mouse_prepos;

                Vector3 _rot = Vector3.zero;

                // A vertical drag sets pitch and a horizontal drag sets yaw; dragging up gives
                // negative X, which tilts the view up.
                _rot += new Vector3(-_diff.y, _diff.x, 0) * Time.deltaTime * m_rot_speed;

                this.transform.Rotate(_rot);

                // Clears the roll that repeated local pitch and yaw turns build up.
                this.transform.localEulerAngles = new Vector3(this.transform.localEulerAngles.x, this.transform.localEulerAngles.y, 0);
            }
            m_mouse_prepos = _mousepos;
        }
        else
        {
            m_mouse_prepos = Vector3.zero;
        }
        /////////////////////
    }
}
