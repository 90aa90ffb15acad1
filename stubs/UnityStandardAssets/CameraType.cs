// Stand-in for the game's addition to Unity Standard Assets' cameras: the race camera modes (A, B and C on the AutoCam rig, D on the other rig).
namespace UnityStandardAssets.Cameras
{
    public enum CameraType { A, B, C, D }
}
