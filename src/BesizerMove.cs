/*
 * Moves an object along a smooth curve through a set of points. InitPoint copies the given points
 * and calls GetTrackPoint. GetTrackPoint pads the path with extra end points using
 * PathControlPointGenerator, then samples it through Interp into lsPoint. GetCurrentPos then steps
 * through lsPoint each frame. The progress counter length is shared state: InitPoint resets it,
 * and only GetCurrentPos advances it. GetPositionMode_1 is a standalone helper that builds one
 * arched control point between two positions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
/**
 * 贝塞尔曲线寻路移动
 */
public class BesizerMove {

    /// <summary>
    /// Sampled curve positions, in travel order; GetCurrentPos indexes into this list directly.
    /// </summary>
    public List<Vector3> lsPoint = new List<Vector3>();
    public Vector3[]    basePoint;
    /// <summary>
    /// Number of samples generated for each gap between two consecutive base points.
    /// </summary>
    public int          baseCount = 50;
    /// <summary>
    /// Progress along lsPoint measured in list indices, not world distance; the integer part picks
    /// the current sample.
    /// </summary>
    float               length;
    /// <summary>
    /// Speed in samples per second, so a higher baseCount makes the same speed cover less of the
    /// path.
    /// </summary>
    float               speed = 60;

    public Vector3 GetCurrentPos(float deltaTime) {
        // Advances by Time.deltaTime times speed: at speed 60 and a 0.016 s frame, progress grows
        // by about 0.96 samples.
        length += Time.deltaTime * speed;
        // Clamps at the last index so the object stops at the end of the path. InitPoint must have
        // filled lsPoint first, because an empty list gives index -1.
        if (length >= lsPoint.Count - 1) {
            length = lsPoint.Count - 1;
        }
        return lsPoint[(int)length];
    }

    /// <summary>
    /// 贝塞尔曲线控制点,传入起点和终点,x、z取两点间30%处,y为两点中点高度加上两点距离平方的0.004倍以使弧度比较明显
    /// </summary>
    public static Vector3 GetPositionMode_1(Vector3 startPos, Vector3 endPos) {
        //获得控制点坐标
        Vector3 p1 = Vector3.zero;
        // Places x and z 30% of the way from start to end: from x 0 to x 10 this gives x 3.
        p1.x = startPos.x + (endPos.x - startPos.x) * 0.3f;
        p1.z = startPos.z + (endPos.z - startPos.z) * 0.3f;

        // Uses the squared distance, so the arch height grows quadratically with distance.
        float dis = (startPos - endPos).sqrMagnitude;
        // Lifts y above the average height: two points 10 apart at height 0 give 0 + 100 * 0.004 =
        // 0.4.
        p1.y = (endPos.y + startPos.y) / 2 + dis * 0.004f;
        return p1;
    }

    /// <summary>
    /// 初始化路径 _speed移动速度 basePoint运动点
    /// </summary>
    public void InitPoint(float _speed, Vector3[] _basePoint) {
        speed       = _speed;
        basePoint   = _basePoint;
        // Clears the old samples, because GetTrackPoint only appends.
        lsPoint.Clear();
        
        // Restarts progress so GetCurrentPos begins again at the first sample of the new path.
        length = 0;
        Vector3[] _base = new Vector3[basePoint.Length];
        for (int i = 0; i < _base.Length; i++) {
            _base[i] = basePoint[i];
        }

        // The copy, not the stored basePoint array, is what the spline is built from.
        GetTrackPoint(_base);
    }

    /// <summary>
    /// 获得 插补后的点坐标
    /// </summary>
    public void GetTrackPoint(Vector3[] track) {
        Vector3[] controlPos = PathControlPointGenerator(track);
        // Each gap gets baseCount samples: 3 points with baseCount 50 give 2 * 50 = 100 samples.
        int smoothAmount = (track.Length - 1) * baseCount;     //插值点的数量
        // Starts at i = 1, so t runs from 1/smoothAmount up to exactly 1. The start point itself
        // (t = 0) is not added, while the end point is.
        for (int i = 1; i < smoothAmount + 1; i++) {
            float pm = (float)i / smoothAmount;
            Vector3 currPt = Interp(controlPos, pm);
            lsPoint.Add(currPt);
        }
    }

    /// <summary>
    /// 获得控制点坐标集合
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public Vector3[] PathControlPointGenerator(Vector3[] path) {
        // This aliases the input rather than copying it; the input is only read, never written.
        Vector3[] pathCopy = path;
        Vector3[] contorlPath;
        int OFFSET = 2;
        contorlPath = new Vector3[pathCopy.Length + OFFSET];
        // Shifts the real points one slot right, leaving a free slot at each end for a phantom
        // point.
        Array.Copy(pathCopy, 0, contorlPath, 1, pathCopy.Length);
        // Mirrors the second real point through the first: for (0,0,0),(1,0,0) the phantom start
        // point is (-1,0,0).
        contorlPath[0] = contorlPath[1] + (contorlPath[1] - contorlPath[2]);
        // Same mirroring at the far end, so the last real point is reached with the same local
        // slope; the example above gives (2,0,0).
        contorlPath[contorlPath.Length - 1] = contorlPath[contorlPath.Length - 2] + (contorlPath[contorlPath.Length - 2] - contorlPath[contorlPath.Length - 3]);

        // When the first and last real points coincide the path is a loop. The phantom points then
        // wrap around instead of mirroring.
        if (contorlPath[1] == contorlPath[contorlPath.Length - 2]) {
            Vector3[] tmpLoopSpline = new Vector3[contorlPath.Length];
            Array.Copy(contorlPath, tmpLoopSpline, contorlPath.Length);
            // Uses the point before the closing point as the phantom start, and the point after
            // the opening point as the phantom end. This makes the curve pass smoothly through the
            // joint.
            tmpLoopSpline[0] = tmpLoopSpline[tmpLoopSpline.Length - 3];
            tmpLoopSpline[tmpLoopSpline.Length - 1] = tmpLoopSpline[2];
            contorlPath = new Vector3[tmpLoopSpline.Length];
            Array.Copy(tmpLoopSpline, contorlPath, tmpLoopSpline.Length);
        }
        return (contorlPath);
    }

    /// <summary>
    /// 获得插值对象
    /// </summary>
    /// <param name="pos"></param>
    /// <param name="t">(0,1)之间小数</param>
    /// <returns></returns>
    public Vector3 Interp(Vector3[] pos, float t) {
        // Each section needs four consecutive points, so the padded array of n + 2 points yields n
        // - 1 sections, one per real gap.
        int numSections = pos.Length - 3;
        // Capping at numSections - 1 keeps t = 1 in the last section with u = 1 instead of reading
        // past the array. With 3 real points (5 padded), t = 0.75 gives 1.5, so section 1 with u =
        // 0.5.
        int currPt = Mathf.Min(Mathf.FloorToInt(t * (float)numSections), numSections - 1);
        float u = t * (float)numSections - (float)currPt;
        Vector3 a = pos[currPt];
        Vector3 b = pos[currPt + 1];
        Vector3 c = pos[currPt + 2];
        Vector3 d = pos[currPt + 3];
        // Catmull-Rom blend of a, b, c and d: at u = 0 it yields b and at u = 1 it yields c, so
        // the curve passes through every real point.
        return .5f * ((-a + 3f * b - 3f * c + d) * (u * u * u) + (2f * a - 5f * b + 4f * c - d) * (u * u) + (-a + c) * u + 2f * b);
    }
}
