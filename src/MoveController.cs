/*
 * Moves tran_MoveTarget along a looping linear local path. The editor-time UpdateModule builds the
 * path from child points named point (n) and sets the time from the total length. After
 * ReadyComplete, Update casts a ray down each frame and, if no ground is found, turns the target
 * into a free physics body and stops the path. Hits pause the movement for 2 s, and death kills
 * it.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class MoveController : LoadDataTool
{
    public Transform tran_MoveTarget;
    public Vector3[] lis_Path;
    public Animator an_Target;
    public float f_MoveTime;
    public float f_MoveSpeed = 1;

    private bool b_Start;
    private bool b_MoveKill;
    private CharacterMatchman characterController;

    private void Start()
    {
        if (an_Target)
        {
            an_Target.SetTrigger("t_move");
        }
        // Places the target at the first waypoint before the path starts.
        tran_MoveTarget.transform.localPosition = lis_Path[0];
    }
    public void ReadyComplete()
    {
        // OnHit pauses, checks and resumes this tween by addressing it through tran_MoveTarget.
        tran_MoveTarget.transform.DOLocalPath(lis_Path, f_MoveTime, PathType.Linear, PathMode.Full3D, 5).
           SetEase(Ease.Linear).SetLookAt(0.01f).SetLoops(-1).
           SetId("MoveController").SetId(tran_MoveTarget);
        characterController = tran_MoveTarget.gameObject.GetComponent<CharacterMatchman>();
        if (characterController)
        {
            characterController.ED_OnDie += DoTweenKill;
            characterController.ED_OnTweenKill += DoTweenKill;
            characterController.ED_OnHit += OnHit;
            // The ground check starts 0.1 s after the tween begins.
            Singleton<TimerManager>.Instance.DoTime(0.1f, () =>
            {
                b_Start = true;
            });
        }
    }
    void Update()
    {
        RaycastHit hit;
        if (b_Start)
        {
            // The ray starts 0.25 above the pivot and reaches 0.4 down, so it ends 0.15 below.
            // Layers 11 and 12 are ignored.
            if (!Physics.Raycast(new Ray(tran_MoveTarget.position+ tran_MoveTarget.up * 0.25f, -tran_MoveTarget.up),out hit, 0.4f, ~(1 << 11 | 1 << 12)))
            {
                tran_MoveTarget.GetComponent<Rigidbody>().isKinematic = false;
                b_Start = false;
                b_MoveKill = true;
                DoTweenKill();
            }
        }
    }
    void OnHit()
    {
        DOTween.Pause(tran_MoveTarget);
        if (an_Target)
        {
            an_Target.SetFloat("RandomHit", Random.Range(0, 1f));
            an_Target.SetTrigger("t_hit");
        }
        // Resumes after 2 s only if the tween still exists, so a target killed meanwhile stays
        // stopped.
        Singleton<TimerManager>.Instance.DoTime(2, () =>
        {
            if (DOTween.IsTweening(tran_MoveTarget))
            {
                DOTween.Play(tran_MoveTarget);
                if (an_Target)
                {
                    an_Target.SetTrigger("t_move");
                }
            }
        });
    }
    void OnHitEnd()
    {
        
        DOTween.Play(tran_MoveTarget);
    }
    [ContextMenu("读取静态数据")]
    public override  void UpdateModule()
    {
        // One child is excluded. Example: with 5 children, points 0–3 are read; segments of 2 and
        // 3 give distance 5, and with f_MoveSpeed 1.5, f_MoveTime is 7.5 s, so a larger
        // f_MoveSpeed means slower movement.
        int childCount = transform.childCount -1;
        List<Vector3> lis = new List<Vector3>();
        float distance = 0;
        for (int i = 0; i < childCount; i++)
        {
            lis.Add(MTUtils.FindGameObject(gameObject, "point (" + i + ")").transform.localPosition);
            if (i>0)
            {
                distance += Vector3.Distance(lis[i-1], lis[i]);
            }
        }
        if (tran_MoveTarget)
        {
            an_Target = tran_MoveTarget.GetComponent<Animator>();
        }
        f_MoveTime = distance * f_MoveSpeed;
        lis_Path = lis.ToArray();
        tran_MoveTarget.localPosition = lis_Path[0];
    }

    void DoTweenKill()
    {
        if (an_Target)
        {
            an_Target.SetTrigger("t_idle");
        }
        Singleton<TimerManager>.Instance.DoKill(this);
        tran_MoveTarget.DOKill();
        // Null when the target has no CharacterMatchman.
        characterController?.ThrowPendant();
    }
}
