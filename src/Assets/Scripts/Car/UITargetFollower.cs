/*
 * Keeps a rank marker over its car on the UI layer. Set_Target stores the car and the local car
 * and adds an "rp" child 3.5 units above the car. In each LateUpdate, once both cameras are known,
 * the rp point is projected through the main camera to the screen and then into UI camera space to
 * place the marker. For other cars the marker is also scaled by distance and its IsHide set from
 * is_Far_Away and is_Back. A coroutine polls every second for the main camera.
 */
using UnityEngine;
using System.Collections;

namespace TinyFrameWork
{
	public class UITargetFollower : MonoBehaviour 
	{                
        public UIRank rank;
        Transform target;
        Camera ui_camera;
        Camera main_camera;
        public bool isHide;
        Transform myTarget;

        public float y_location_limit;

        /// <summary>
        /// Distance in world units at which a marker shrinks to zero; Start overwrites it with 100.
        /// </summary>
        public int faraway_factor = 100;
        
		// Use this for initialization
		void Start () 
		{
            if (ui_camera == null)
			{
                ui_camera = TinyFrameWork.UIManager.GetInstance().uiCamera.GetComponent<Camera>();
                StartCoroutine(waitForCameraAssign());
            }

            // Start overrides any inspector values for these two fields.
            y_location_limit = 0.39f;

            faraway_factor = 100;

            rank = GetComponent<UIRank>();
		}

        IEnumerator waitForCameraAssign() 
        {
            // Checks right away, then once per second until the car camera exists.
            while(main_camera == null) 
            {
                if (InGameCtrl.Instance.autoCa != null) 
                {
                    main_camera = InGameCtrl.Instance.autoCa.myCamera;
                }
                yield return new WaitForSeconds(1);
            }
        }

        // Update is called once per frame
        void Update()
        {

        }

        void LateUpdate() 
        {
            Follow_By_Target();
        }

        void Add_TargetRank_point(Transform ta)
        {
            GameObject go = new GameObject();
            go.transform.parent = ta;
            go.name = "rp";
            // 3.5 units up in the car's local space; Follow_By_Target looks this child up by the
            // name "rp".
            go.transform.localPosition = new Vector3(0, 3.5f, 0);
        }

        void Follow_By_Target() 
        {
            if (ui_camera == null || main_camera == null) 
            {
                return;
            }
            // Without a target or its "rp" child, the marker object is deactivated.
            if (target == null) 
            {
                rank.gameObject.SetActive(false);
                return;
            }

            rank.gameObject.SetActive(true);
            if (target.FindChild("rp") == null) 
            {
                rank.gameObject.SetActive(false);
                return;
            }
            // WorldToScreenPoint gives pixel x,y, and ScreenToWorldPoint turns them into UI camera
            // space; z is then forced to 0.
            Vector3 screenpos = main_camera.WorldToScreenPoint(target.FindChild("rp").transform.position);
           
            Vector3 uipos = ui_camera.ScreenToWorldPoint(screenpos);

            // Position is updated only when a local car is known.
            if (myTarget != null && target != null )
            {
                rank.transform.position = new Vector3(uipos.x, uipos.y, 0);
            }

            // The local car's own marker keeps its IsHide unchanged; others get true only when
            // near and in front of the main camera.
            if (myTarget != null && target != null && myTarget != target)
            {
                rank.IsHide = (is_Far_Away() && is_Back());
            }
        }

        public void Set_Target(Transform tar, Transform mytar) 
        {
            target = tar;
            Add_TargetRank_point(tar);
            myTarget = mytar;
        }

        /// <summary>
        /// Also resizes the marker as a side effect. The result is true when the distance is at
        /// most faraway_factor.
        /// </summary>
        bool is_Far_Away() 
        {
            if (myTarget != null || target != null)
            {
                float distance = Vector3.Distance(myTarget.position, target.position);

                // At distance 40 with factor 100, s = 0.6 and the sprite is raised 40 * 0.4 = 16
                // units; past 100, s goes negative.
                float s = 1 - distance / faraway_factor;

                rank.transform.localScale = new Vector3(s, s, 1);

                rank.rankValue.transform.localPosition = new Vector3(0, 40 * distance / faraway_factor, 0);

                if (distance > faraway_factor || distance < 0)
                {
                    return false;
                }
                return true;
            }
            return true;
        }

        /// <summary>
        /// True when the car's screen-space z is not negative, i.e. on or in front of the main
        /// camera's plane.
        /// </summary>
        bool is_Back() 
        {
            if (myTarget != null || target != null)
            {
                float ssz = main_camera.WorldToScreenPoint(target.position).z;
                bool isback = ssz >= 0 ? true : false;
                return isback;
            }
            return true;
        }
    }
}
