/*
 * Moves a camera rig with the car for the D view, running FollowCar from whichever of Update,
 * LateUpdate or FixedUpdate currentCamera names. In Rotation mode the rig sits on the car, turned
 * by rotationValue about its yaw, and the child ThirdCamera sits at (distanceValue, updownValue,
 * 0). In Middle mode the rig eases its yaw toward the car's realeularAngle and sits at the car's
 * middlePoint.
 */
using UnityEngine;
using GameLogic;

public class ThirdCameraRig : MonoBehaviour 
{
    public static ThirdCameraRig Instance;
	public float distanceValue = -2;
    public float updownValue = 0.44f;
    public Transform car;
    public float rotationValue;

    public ThirdCamera cam;
    public enum CameraFo
    {
        Middle,
        Rotation
    }
    public CameraFo fo;
    public enum CameraType { Update, LateUpdate, FixedUpdate}
    public CameraType currentCamera = CameraType.Update;
    public float smooth = 3;

    void Awake()
    {
        cam.gameObject.SetActive(false);
        Instance = this;
    }

    void Start()
    {
        
    }


    void Update()
    {
        if (currentCamera == CameraType.Update)
        {
            FollowCar();
        }
    }

    void LateUpdate()
    {
        if (currentCamera == CameraType.LateUpdate)
        {
            FollowCar();
        }
    }
    void FixedUpdate()
    {
        if (currentCamera == CameraType.FixedUpdate)
        {
            FollowCar();
        }
    }

    public void FindCar()
    {
        if (car == null)
        {
            // The first call only takes the car and leaves the child camera hidden; the camera is
            // activated only by a later call made once car is set.
            car = InGameCtrl.Instance.carCtrl.transform;
        }
        else
        {
            cam.gameObject.SetActive(true);
        }

      
    }
    public void ShowMiddleCamera()
    {
        fo = CameraFo.Middle;
        // Disabling the ThirdCamera stops its Update, so the fixed local position below is not
        // overwritten by its offset.
        cam.enabled = false;

        cam.transform.localPosition = new Vector3(0, 3f, -3.5f);
        cam.transform.localEulerAngles = new Vector3(26 , 0f, 0f);
        cam.GetComponent<Camera>().fieldOfView = 75;
    }

    public void ShowRotationCamera()
    {
        fo = CameraFo.Rotation;
        cam.enabled = true;
        cam.transform.localEulerAngles = new Vector3(0 , 90f, 0f);
        cam.GetComponent<Camera>().fieldOfView = 60;
    }

   

    void FollowCar()
    {

        if (car != null)
        {
            if (fo == CameraFo.Rotation)
            {
                this.transform.position = car.position;
                this.transform.eulerAngles = new Vector3(car.eulerAngles.x, car.eulerAngles.y + rotationValue, car.eulerAngles.z);
                cam.offset = new Vector3(distanceValue, updownValue, 0);
            }
            else if (fo == CameraFo.Middle)
            {

                Vector3 targetRotation = new Vector3(this.transform.eulerAngles.x, car.GetComponent<CarCtrl>().realeularAngle, 0);
                Vector3 currentRotation = this.transform.eulerAngles;
                // LerpAngle with t = Time.deltaTime: at 60 fps each frame closes about 1/60 of the
                // remaining yaw gap, turning the short way round 360.
                this.transform.eulerAngles = new Vector3(Mathf.LerpAngle(currentRotation.x, targetRotation.x, Time.deltaTime), Mathf.LerpAngle(currentRotation.y, targetRotation.y, Time.deltaTime), Mathf.LerpAngle(currentRotation.z, targetRotation.z, Time.deltaTime));
                this.transform.position = car.GetComponent<CarCtrl>().middlePoint;
            }
        }
    }

    public void TrunOffCamera()
    {
        cam.gameObject.SetActive(false);
    }
}
