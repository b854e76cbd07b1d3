/*
 * Shakes this object around the position it held at Start. ShakeCamera arms a timed shake, and
 * Update counts the time down while jumping to a random offset within shakeRange at most once per
 * 1/fps seconds. Both expiry and EndShakeCamera put the object back.
 */
using UnityEngine;

public class ShakeObj : MonoBehaviour
{
    public void ShakeCamera(
        float timer = 0.1f, 
        float rangex = 0.05f,
        float rangey = 0.05f,
        float rangez = 0.001f)
    {
        shakeRange = new Vector3(rangex, rangey, rangez);
        shakeTime = timer;
        // If timer is zero or less, the flag is set but Update's shakeTime > 0 test skips it, so
        // nothing moves.
        isshakeCamera = true;
    }
    public void EndShakeCamera()
    {
        // A shake cut short puts the object back where it started.
        if (isshakeCamera) this.transform.position = v_StartPos;
        this.isshakeCamera = false;
    }
    public float shakeTime = 0.3f;
    public float fps = 50f;
    public Vector3 shakeRange = Vector3.one * 0.1f;//可以修改抖动幅度
    private float frameTime = 0.03f;
    private bool isshakeCamera = false;
    private Vector3 v_StartPos;
    
    
    // Use this for initialization
    void Start ()
    {
        v_StartPos = this.transform.position;
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (isshakeCamera && shakeTime > 0)
        {
            shakeTime -= Time.deltaTime;

            if (shakeTime <= 0)
            {
                this.transform.position = v_StartPos;
                isshakeCamera = false;
                // Expiry restores the default time rather than the caller's timer. frameTime
                // restarts at 0.03, above 1/50 = 0.02, so the next shake offsets on its first
                // frame.
                shakeTime = 0.3f;
                frameTime = 0.03f;
            }
            else
            {
                frameTime += Time.deltaTime;
                if (frameTime > 1.0 / fps)
                {
                    frameTime = 0;
                    this.transform.position = v_StartPos + new Vector3(Random.Range(-shakeRange.x, shakeRange.x),
                    Random.Range(-shakeRange.y, shakeRange.y), Random.Range(-shakeRange.z, shakeRange.z));
                }
            }
        }
    }
}
