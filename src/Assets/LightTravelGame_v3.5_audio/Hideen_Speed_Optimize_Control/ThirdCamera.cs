using UnityEngine;

public class ThirdCamera : MonoBehaviour 
{
    public Transform mime;
    public Vector3 offset;
    // Use this for initialization
    void Start () 
    {
    }
    // Update is called once per frame
    void Update () 
    {
        FollowWP();
    }

    void FixedUpdate()
    {



    }

    void FollowWP()
    {
        // mime is only checked for null; the position set is offset alone, in parent space.
        if (mime == null)
        {
            return;
        }
        transform.localPosition = offset;

    }
}
