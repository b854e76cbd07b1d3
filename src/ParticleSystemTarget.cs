/*
 * Pulls the attached particle system's particles toward Target during the last f_Time seconds of
 * each particle's life. Play places the emitter, sets the particle limit and emission rate to
 * count, stores Target and starts the system, so Target must be set before particles exist. Each
 * frame while the system is alive, Update reads every particle, moves the ones in their final
 * phase, and writes them back. It also counts down to the finish sound. When the system stops
 * being alive, Update fires ED_OnPlayEnd once.
 */
using UnityEngine;
using DG.Tweening;

[RequireComponent(typeof(ParticleSystem))]
public class ParticleSystemTarget : MonoBehaviour
{

    /// <summary>
    /// 飞行时间
    /// </summary>
    public float f_Time = 0.8f;

    /// <summary>
    /// 飞行速度
    /// </summary>
    public float Speed = 1;
    public float SpeedSmoothness = 1;

    public Transform Target;

    public bool needFinishSound;

    public bool needFinishVibrate;

    public ED_Void ED_OnPlayEnd;

    /// <summary>
    /// 当前挂载特效
    /// </summary>
    private ParticleSystem currentParticleSystem;
    private ParticleSystem.Particle[] pps;
    private bool isAlive;

    private float finishSoundPlayTime = 999;

	void Awake()
	{
        currentParticleSystem = GetComponent<ParticleSystem>();

	}

    /// <summary>
    /// 播放特效
    /// </summary>
    /// <param name="start"></param>
    /// <param name="end"></param>
    public void Play( Vector3 start, Transform end,int count)
    {
        currentParticleSystem.transform.position = start;
        ParticleSystem ps = currentParticleSystem.GetComponent<ParticleSystem>();

        var main = ps.main; 
        main.maxParticles = count;
		var emission = ps.emission;
        emission.rateOverTime = count;
        main.prewarm = true;
        
        Target = end;
        currentParticleSystem.Play();
    }

    private Vector3 ConvertToTargetPosition( )
    { 
        // In local simulation space particle positions are relative to this transform, so the
        // target is converted into that space; otherwise world space is used.
        if ( this.currentParticleSystem.main.simulationSpace != ParticleSystemSimulationSpace.Local )
            return Target.position;
        return (this.transform.worldToLocalMatrix.MultiplyPoint( Target.position ));
    }

    void Update()
    {
        if (currentParticleSystem.IsAlive())
        {
            if (!isAlive)
            {
                isAlive = true;
            }

            // 999 means no sound is pending. The value is lowered only once a particle enters its
            // homing phase.
            if(needFinishSound && finishSoundPlayTime > 0)
            {
                finishSoundPlayTime -= Time.deltaTime;
            }

			// The array is resized to the live particle count every frame, so GetParticles fills
			// it exactly.
			pps = new ParticleSystem.Particle[currentParticleSystem.particleCount];
            currentParticleSystem.GetParticles(pps);
		    Vector3 targetPos = ConvertToTargetPosition();
            for (int i = 0; i < pps.Length; i++)
            { 
                if  ( f_Time >= pps[i].remainingLifetime ) {
                    // With f_Time 0.8 and 0.3 s left, the particle is 0.5 s into homing. With
                    // SpeedSmoothness 1 and Speed 1 the lerp factor is 0.5; it grows as lifetime
                    // runs out and is clamped at 1, which lands on the target.
                    pps[i].position = Vector3.Lerp(pps[i].position,targetPos, Mathf.Pow(f_Time - pps[i].remainingLifetime, SpeedSmoothness) * Speed);
					// Tracks the shortest remaining lifetime among homing particles, so the sound
					// fires as one of them expires.
					finishSoundPlayTime = Mathf.Min(pps[i].remainingLifetime, finishSoundPlayTime);
                }
            }
            currentParticleSystem.SetParticles(pps, pps.Length);

            if(needFinishSound)
                if(finishSoundPlayTime <= 0)
                {
                    PlayFinishSound();
                }
        }

        // isAlive marks that the system was alive on an earlier frame, so the event fires only on
        // the alive-to-dead transition. The handler is then cleared so it runs once.
        if (isAlive && !currentParticleSystem.IsAlive())
        {
            isAlive = false;

            ED_OnPlayEnd?.Invoke();
            ED_OnPlayEnd = null;
        }
    }

    private void PlayFinishSound()
    {
        if(MTUtils.CanClick("playSound", 0.05f))
        {
            // Resetting to 999 keeps the sound from repeating until a homing particle lowers the
            // countdown again.
            finishSoundPlayTime = 999;
            SampleSound2D.PlayEffect("gold_collect");
            if (needFinishVibrate)
                SKTools.TapticImpact(MTApplication.TapticImpactType.Light);
        }
    }
}
