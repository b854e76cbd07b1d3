using UnityEngine;

/// <summary>
/// The bullet-follow camera: each frame, after the target moved, it sits at v3_Offset in the
/// target's own frame (behind and above it) and looks the way the target faces. A null Target
/// leaves the camera where it is.
/// </summary>
public class CameraMove : MonoBehaviour
{
    public Camera GameCamera;
    public GameObject Target;
    public Vector3 v3_Offset = new Vector3(0f, 0.3f, -1.5f);

    void LateUpdate()
    {
        if (Target == null)
        {
            return;
        }
        Transform target = Target.transform;
        transform.position = target.position + target.rotation * v3_Offset;
        transform.rotation = target.rotation;
    }
}
