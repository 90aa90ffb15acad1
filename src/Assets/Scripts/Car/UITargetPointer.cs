/*
 * Singleton UI arrow that tracks the local player's car. Awake registers the instance and hides
 * the arrow. Start subscribes Init to OnStartFind and polls for the main camera; once the camera
 * is found, OnStartFind fires and Init takes the local car as target. Update then projects the
 * target into UI space each frame. ShowArrow and CloseArrow toggle the sprite, and CloseArrow also
 * destroys this component.
 */
using UnityEngine;
using System.Collections;
using TinyFrameWork;

public class UITargetPointer : MonoBehaviour
{
    public delegate void StartFind();

	public static UITargetPointer instance;
    public UISprite arrow;
    public Transform target;
    Camera ui_camera;
    Camera main_camera;

    public StartFind OnStartFind;
    

	// Use this for initialization
    void Awake () 
    {
		instance = this;
        arrow.gameObject.SetActive(false);
	}

	void Start () 
    {
        // Subscribed before the coroutine starts, so the first camera assignment runs Init.
        OnStartFind += Init;
        if (ui_camera == null)
        {
            ui_camera = UIManager.GetInstance().uiCamera.GetComponent<Camera>();
            StartCoroutine(waitForCameraAssign());
        }
	}

    IEnumerator waitForCameraAssign() 
    {
        while (main_camera == null) 
        {
            if (InGameCtrl.Instance.autoCa != null) 
            {
                main_camera = InGameCtrl.Instance.autoCa.myCamera;
                if (OnStartFind != null) 
                {
                    // Fires once, in the same pass that assigns the camera; the loop then ends.
                    OnStartFind();
                }
            }
            yield return new WaitForSeconds(1);
        }
    }

    public void Init() 
    {
        target = InGameCtrl.Instance.carCtrl.transform;
    }

	// Update is called once per frame
	void Update () {

        // The target is normally set by Init, which runs only after main_camera has been assigned.
        if (ui_camera != null && target != null)
        {
            Vector3 screenpos = main_camera.WorldToScreenPoint(target.position);

            Vector3 uipos = ui_camera.ScreenToWorldPoint(screenpos);

            transform.position = new Vector3(uipos.x, uipos.y, 0);
        }
	}

	public void ShowArrow()
	{
		if (instance == null) {
			return;
		}
		
		arrow.gameObject.SetActive(true);
	}
    
	public void CloseArrow()
	{
		if (instance == null) {
			return;
		}

		arrow.gameObject.SetActive(false);

		// Destroys only this component, not its GameObject, after the arrow is hidden.
		DestroyObject(this);
	}
}
