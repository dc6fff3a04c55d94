/*
 * Moves its entity each fixed step, either straight along its forward at PSpeed or along a
 * three-point curve held by besizerMove. It deactivates the entity once PDuring seconds of
 * movement have passed. One of the two Init methods chooses the mode and sets the start pose, so
 * one must run before the entity moves. Set PSpeed before calling InitPosAndTarget, which hands
 * the current value to the curve.
 */
using buffet;
using UnityEngine;

public class ComMovement : EntityComponent
{
    protected Vector3 m_OrigDir = Vector3.forward;
    protected Vector3 m_OrigPos = Vector3.zero;
    protected Vector3 m_TargetPos = Vector3.zero;
    protected Vector3 m_CurDir = Vector3.forward;
    protected float m_AliveTime = 0;

    protected BesizerMove besizerMove;
    public float PSpeed { get; set; }
    public float PDuring { get; set; }

    protected MoveMode moveMode;

    public enum MoveMode
    {
        Normal,
        Besizer,
    }

    protected override void OnInit()
    {
        base.OnInit();
        besizerMove = new BesizerMove();
    }
    public virtual void InitPosAndDir(Vector3 pos, Vector3 dir, Vector3 euler)
    {
        m_CurDir = dir;
        // Applies yaw around world up first, then pitch around the horizontal axis perpendicular
        // to the yawed direction. For dir (0,0,1) and euler.y 90, the yaw gives (1,0,0) and the
        // pitch axis becomes (0,0,1).
        m_CurDir = Quaternion.AngleAxis(euler.y, Vector3.up) * m_CurDir;
        Vector3 t_PitchAxis = Vector3.Cross(m_CurDir, Vector3.up);
        m_CurDir = Quaternion.AngleAxis(euler.x, t_PitchAxis) * m_CurDir;
        m_OrigDir = m_CurDir;
        m_OrigPos = pos;
        transform.position = pos;
        transform.forward = m_CurDir;
        moveMode = MoveMode.Normal;
    }
    protected override void OnFixUpdate(float dt)
    {
        base.OnFixUpdate(dt);
        // A zero or negative speed freezes the entity completely, including its lifetime count.
        if (PSpeed <= 0)
        {
            return;
        }
        m_AliveTime += dt;
        // With PDuring 2 and dt 0.02, this triggers after about 100 steps. The trail, if the child
        // exists, is disabled before deactivation.
        if (m_AliveTime >= PDuring)
        {
            if (_entity.PRes.transform.Find("zidan/Trail"))
            {
                _entity.PRes.transform.Find("zidan/Trail").GetComponent<TrailRenderer>().enabled = false;
            }
            _entity.SetActive(false);
            return;
        }
        if (moveMode == MoveMode.Normal)
        {
            Move(dt);
        }
        else if (moveMode == MoveMode.Besizer)
        {
            Besizer(dt);
        }
    }
    protected virtual void Move(float dt)
    {
        // Distance is scaled by dt, so PSpeed 10 with dt 0.02 advances 0.2 units per step.
        Vector3 newVelocity = transform.forward * PSpeed * dt;
        transform.position += newVelocity;
    }

    public virtual void InitPosAndTarget(Vector3 pos, Vector3 target)
    {
        m_OrigPos = pos;
        m_TargetPos = target;
        m_CurDir = (target - pos).normalized;
        Vector3[] posit = new Vector3[3];
        posit[0] = pos;
        posit[1] = BesizerMove.GetPositionMode_1(pos, target);
        posit[2] = target;
        transform.position = pos;
        transform.forward = m_CurDir;
        // posit.Length - 1 is 2, so the curve receives twice PSpeed; for example, PSpeed 5 passes
        // 10.
        besizerMove.InitPoint((PSpeed * (posit.Length - 1)), posit);
        moveMode = MoveMode.Besizer;
    }

    protected virtual void Besizer(float dt)
    {
        // Only the position follows the curve; the forward stays as set in InitPosAndTarget.
        transform.position = besizerMove.GetCurrentPos(dt);
    }

    protected override void OnReset()
    {
        base.OnReset();
        m_AliveTime = 0;
        m_CurDir = Vector3.forward;
    }
}
