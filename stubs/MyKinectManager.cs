// A plain stand-in for the Kinect manager of the scene (no sensor here): the four members that
// PositionCalibrationLevelController reads. Whoever drives the scene reports the body through them;
// until then the sensor is not initialized.
using UnityEngine;

public class MyKinectManager : MonoBehaviour
{
    public bool KinectInitialized;
    public bool SkeletonIsTracked;
    public Vector3 RightHandPosition;
    public Vector3 LeftHandPosition;
}
