// Stand-in for Unity Standard Assets' AutoCam (UnityStandardAssets.Cameras) with the members this game added: the race
// camera rig moves to the player's car and turns to its heading once per logic tick, and starts the countdown when the
// server says every racer is ready.
using UnityEngine;

namespace UnityStandardAssets.Cameras
{
    public class AutoCam : MonoBehaviour
    {
        public float m_MoveSpeed = 3f;              // how fast the rig moves to the car
        public float cam_rotation_speed = 0.9f;     // how fast the rig turns to the car's heading
        public CameraType camsw = CameraType.A;     // A: the car's heading, B: the road's heading; C, D: this rig stays
        public Camera myCamera;

        Transform m_Target;
        CarCtrl m_pCarCtrl;

        void Awake()
        {
            if (myCamera == null) myCamera = GetComponentInChildren<Camera>();
        }

        public void SetTarget(Transform newTransform) { m_Target = newTransform; }

        public void SetCarctl(CarCtrl carCtrl) { m_pCarCtrl = carCtrl; }

        /// <summary>Before the countdown: the rig stands at the car, looking where it looks.</summary>
        public void initCountDownSecondsMessage()
        {
            if (m_Target == null) return;
            transform.position = m_Target.position;
            transform.rotation = Quaternion.Euler(0f, Heading(), 0f);
        }

        /// <summary>Every racer is ready: the countdown starts.</summary>
        public void setReadyState(bool ready)
        {
            if (ready && InGameCtrl.Instance != null) InGameCtrl.Instance.isStartCountDown = true;
        }

        /// <summary>One logic tick of the race.</summary>
        public void SimulationUpdate()
        {
            if (m_Target == null || camsw == CameraType.C || camsw == CameraType.D) return;
            float dt = InGameCtrl.Instance.UpdateFrameTime / 1000f;
            transform.position = Vector3.Lerp(transform.position, m_Target.position, dt * m_MoveSpeed);
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(0f, Heading(), 0f), dt * cam_rotation_speed);
        }

        float Heading()
        {
            return camsw == CameraType.B && m_pCarCtrl != null ? m_pCarCtrl.realeularAngle : m_Target.eulerAngles.y;
        }
    }
}
