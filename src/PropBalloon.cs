/*
 * Balloon tied to a pendant prop by a ConfigurableJoint and drawn as a two-point line. A bullet or
 * an explosion breaks the joint, plays sound, effect and haptics, resets the pendant's drag values
 * and destroys the balloon.
 */
using UnityEngine;

public class PropBalloon : PropController
{
    public ConfigurableJoint joint_Balloon;
    public LineRenderer line_Line;
    public PropController prop_Pendant;
    public override void DoExplode(float force, Vector3 position, float radius, ForceMode forceMode)
    {
        base.DoExplode(force, position, radius, forceMode);
        DoJointBreak();
    }
    public override void DoBulletHit()
    {
        base.DoBulletHit();
        DoJointBreak();
    }
    public void DoJointBreak()
    {
        SKTools.TapticImpact(MTApplication.TapticImpactType.Medium);
        if (!string.IsNullOrEmpty(str_SoundName))
        {
            SampleSound2D.PlayEffect(str_SoundName);
        }
        if (!string.IsNullOrEmpty(str_EffectName))
        {
            var bangUp = Singleton<PoolManager>.Instance.CreatePool(str_EffectName, PoolType.Effect);
            bangUp.transform.position = transform.position;
            Singleton<PoolManager>.Instance.TimingRecycleObj(2.0f, bangUp);
        }
        // Wakes the pendant so it reacts at once after release.
        joint_Balloon.connectedBody.WakeUp();
        joint_Balloon.connectedBody.angularDrag = 0.05f;
        joint_Balloon.connectedBody.drag = 0.0f;
        // Nulling connectedBody stops Update from redrawing the line before the object is gone.
        joint_Balloon.connectedBody = null;
        Destroy(joint_Balloon);
        DoDestroy();
    }
    void Update()
    {
        if (joint_Balloon.connectedBody!=null)
        {
            line_Line.SetPosition(0, line_Line.transform.position);
            line_Line.SetPosition(1, joint_Balloon.transform.position);
        }
    }
    public override void DoDestroy()
    {
        base.DoDestroy();
        // Zero points hides the line.
        line_Line.positionCount = 0;
    }
    public override void UpdateModule()
    {
        base.UpdateModule();
        // Editor-time setup attaches the pendant and draws the line.
        joint_Balloon.connectedBody = prop_Pendant.sRigidbody;
        line_Line.SetPosition(0, line_Line.transform.position);
        line_Line.SetPosition(1, joint_Balloon.transform.position);
    }
}
