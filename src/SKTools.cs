/*
 * Static helpers used across the game: hex color parsing, world-to-UI position conversion,
 * building a PolygonCollider2D outline around a LineRenderer path, circle point sets, signed
 * angles and vector rotations, camera frustum corners at a given distance, typed JsonData reads
 * with a fallback, random picks and shuffles, clock values since the Unix epoch, Text formatting,
 * a DOTween-driven time-scale change and a throttled haptic call. The class holds no fields, and
 * most methods stand alone. The trajectory collider is the one composite path: it calls
 * GetAngleMin for each joint's signed angle and V3RotateAround to turn segment directions into
 * offset directions, and GetAngleMin in turn calls GetVerticalDir. Several methods are extension
 * methods on string, GameObject and Text, so they are called as instance methods on those types.
 */
using DG.Tweening;
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class SKTools
{
    #region 字串轉Color

    /// <summary>
    /// Prepends "#" and parses with ColorUtility, so "FFFF00" gives opaque yellow. Any string the
    /// parser rejects, including null (which concatenates to just "#"), falls back to Color.blue
    /// instead of throwing.
    /// </summary>
    public static Color ColorHx16toRGB(string strHxColor)//传入大写的16进制，比方："FFFF00"
    {
        Color color;
        if (ColorUtility.TryParseHtmlString("#" + strHxColor, out color))
        {
            return color;
        }
        return Color.blue;
    }

    #endregion 字串轉Color

    #region 世界坐標轉 自由UI

    /// <summary>
    /// 世界坐標轉自由UI坐標計算
    /// </summary>
    /// <param name="worldObj">想要轉換的世界座標物件</param>
    /// <param name="uiObj">ＵＩ物件</param>
    /// <param name="theCanvas">目前使用的畫布Ｃａｎｖａｓ物件 </param>
    /// <returns></returns>
    public static Vector2 GetScreenPos(Transform worldObj, RectTransform uiObj, Canvas theCanvas)
    {
        //世界座標轉換UI座標
        Vector2 screenPos = Camera.main.WorldToScreenPoint(worldObj.position);
        //要轉換到的物件 Transform,坐標點 , 目前使用的畫布Ｃａｎｖａｓ物件
        return PositionConvert(uiObj, screenPos, theCanvas);
    }

    /// <summary>
    /// 螢幕坐標轉區域坐標
    /// </summary>
    /// <param name="tran">要取得坐標的Transform</param>
    /// <param name="pos">螢幕座標參數</param>
    /// <param name="theCanvas">顯示此物件的快取</param>
    /// <returns></returns>
    public static Vector2 PositionConvert(Transform tran, Vector2 pos, Canvas theCanvas)
    {
        Vector2 v;
        // Maps through the RectTransform of tran's parent, so tran must have a parent that carries
        // one. The result is a point in that parent's local space, which is the space of tran's
        // localPosition. GetScreenPos feeds this step with Camera.main's screen projection of the
        // world object, while the canvas's worldCamera is used for the screen-to-rectangle step.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(tran.parent.GetComponent<RectTransform>(), pos, theCanvas.worldCamera, out v);
        return v;
    }

    #endregion 世界坐標轉 自由UI

    #region 軌跡 (製作 PolygonCollider2D)

    /// <summary>
    /// 製作 PolygonCollider2D
    /// </summary>
    /// <param name="lineRenderer"></param>
    /// <param name="line_width"></param>
    /// <param name="density"></param>
    /// <param name="isLoop"></param>
    /// <returns></returns>
    public static PolygonCollider2D TrajectoryCreatePolygonCollider(LineRenderer lineRenderer, float line_width, float density = 1f, bool isLoop = false)
    {
        // Every branch below reads positions 0 and 1, and loops also read the last two, so a path
        // with fewer than two points returns null before any collider is touched.
        if (lineRenderer.positionCount < 2)
        {
            return null;
        }

        float half_line_width = line_width * 0.5f;

        // The collider is looked up, not added, so the LineRenderer's GameObject must already
        // carry a PolygonCollider2D to receive the points at the end.
        PolygonCollider2D collider = lineRenderer.gameObject.GetComponent<PolygonCollider2D>();

        List<Vector2> points_list = new List<Vector2>();

        Vector2[] new_points;
        // The forward pass places one offset point per position on one edge of the stroke. The
        // reverse pass walks back and places the matching point on the other edge, so the combined
        // list traces a closed outline. Example: positions (0,0) and (10,0) with line_width 2 and
        // no loop give (0,1), (10,1), (10,-1), (0,-1).
        for (int i = 0; i < lineRenderer.positionCount; i++)
        {
            if (i == 0) //if first
            {
                if (isLoop == true)
                {
                    // On a loop the first position is a joint between the last and second
                    // positions, so it is mitred like an interior point instead of getting a flat
                    // end.
                    float angle = GetAngleMin(lineRenderer.GetPosition(lineRenderer.positionCount - 1), lineRenderer.GetPosition(0), lineRenderer.GetPosition(1));
                    Vector3 perpendicular_dir_tmp = V3RotateAround(lineRenderer.GetPosition(1) - lineRenderer.GetPosition(0), angle * 0.5f, Vector3.forward);

                    float addCurveValue = half_line_width;
                    float half_angle = Mathf.Abs(angle);
                    if (half_angle <= 40f)
                    {
                        half_angle = 40f;
                    }
                    float sinValue = Mathf.Sin(Mathf.Deg2Rad * half_angle * 0.5f);
                    addCurveValue = half_line_width / sinValue;
                    if (angle < 0)
                    {
                        addCurveValue = -addCurveValue;
                    }

                    points_list.Add(perpendicular_dir_tmp.normalized * addCurveValue + lineRenderer.GetPosition(0));
                }
                else
                {
                    // Without a loop the open start gets a plain perpendicular offset: the first
                    // segment's direction rotated 90 degrees about Z, scaled to half the width.
                    Vector3 perpendicular_dir_tmp = V3RotateAround(lineRenderer.GetPosition(1) - lineRenderer.GetPosition(0), 90f, Vector3.forward);
                    points_list.Add(perpendicular_dir_tmp.normalized * half_line_width + lineRenderer.GetPosition(0));
                }
            }
            else if (i == lineRenderer.positionCount - 1) //if last
            {
                if (isLoop == true)
                {
                    float angle = GetAngleMin(lineRenderer.GetPosition(lineRenderer.positionCount - 2), lineRenderer.GetPosition(lineRenderer.positionCount - 1), lineRenderer.GetPosition(0));
                    Vector3 perpendicular_dir_tmp = V3RotateAround(lineRenderer.GetPosition(0) - lineRenderer.GetPosition(lineRenderer.positionCount - 1), angle * 0.5f, Vector3.forward);

                    float addCurveValue = half_line_width;
                    float half_angle = Mathf.Abs(angle);
                    if (half_angle <= 40f)
                    {
                        half_angle = 40f;
                    }
                    float sinValue = Mathf.Sin(Mathf.Deg2Rad * half_angle * 0.5f);
                    addCurveValue = half_line_width / sinValue;
                    if (angle < 0)
                    {
                        addCurveValue = -addCurveValue;
                    }

                    points_list.Add(perpendicular_dir_tmp.normalized * addCurveValue + lineRenderer.GetPosition(lineRenderer.positionCount - 1));
                }
                else
                {
                    // Rotating by -90 and then negating lands on the same side as the +90 used at
                    // the start, so both open ends sit on one edge.
                    Vector3 perpendicular_dir_tmp = V3RotateAround(lineRenderer.GetPosition(i) - lineRenderer.GetPosition(i - 1), -90f, Vector3.forward);
                    points_list.Add(perpendicular_dir_tmp.normalized * half_line_width * -1f + lineRenderer.GetPosition(i));
                }
            }
            else
            {
                // GetAngleMin gives the signed angle at this joint, which is 180 for a straight
                // run. Rotating the outgoing segment's direction by half that angle gives the
                // corner's bisector. The offset length half_line_width / sin(|angle|/2) keeps both
                // edges half a width from the path: at 180 the factor is 1, and at 90 it is about
                // 1.414.
                float angle = GetAngleMin(lineRenderer.GetPosition(i - 1), lineRenderer.GetPosition(i), lineRenderer.GetPosition(i + 1));
                Vector3 perpendicular_dir_tmp = V3RotateAround(lineRenderer.GetPosition(i + 1) - lineRenderer.GetPosition(i), angle * 0.5f, Vector3.forward);

                float addCurveValue = half_line_width;
                float half_angle = Mathf.Abs(angle);
                // Angles of 40 degrees or less are treated as 40, so sharp turns are capped at
                // about 2.92 times the half width (1 / sin 20°) instead of growing without bound
                // as the angle nears zero.
                if (half_angle <= 40f)
                {
                    half_angle = 40f;
                }
                float sinValue = Mathf.Sin(Mathf.Deg2Rad * half_angle * 0.5f);
                addCurveValue = half_line_width / sinValue;
                // A negative angle means the path turns the other way, so the rotated bisector
                // points to the opposite side, and negating the length puts the point back on the
                // same edge. Example: heading east and then turning south gives -90. The direction
                // rotates to south-west, and the negation places the point north-east, at the
                // outer corner.
                if (angle < 0)
                {
                    addCurveValue = -addCurveValue;
                }

                points_list.Add(perpendicular_dir_tmp.normalized * addCurveValue + lineRenderer.GetPosition(i));
            }
        }

        for (int i = lineRenderer.positionCount - 1; i >= 0; i--)
        {
            if (i == 0) //if first
            {
                if (isLoop == true)
                {
                    float angle = GetAngleMin(lineRenderer.GetPosition(lineRenderer.positionCount - 1), lineRenderer.GetPosition(0), lineRenderer.GetPosition(1));
                    Vector3 perpendicular_dir_tmp = V3RotateAround(lineRenderer.GetPosition(0) - lineRenderer.GetPosition(1), angle * 0.5f, Vector3.forward);

                    float addCurveValue = half_line_width;
                    float half_angle = Mathf.Abs(angle);
                    if (half_angle <= 40f)
                    {
                        half_angle = 40f;
                    }
                    float sinValue = Mathf.Sin(Mathf.Deg2Rad * half_angle * 0.5f);
                    addCurveValue = half_line_width / sinValue;
                    if (angle < 0)
                    {
                        addCurveValue = -addCurveValue;
                    }

                    points_list.Add(perpendicular_dir_tmp.normalized * addCurveValue + lineRenderer.GetPosition(0));
                }
                else
                {
                    Vector3 perpendicular_dir_tmp = V3RotateAround(lineRenderer.GetPosition(1) - lineRenderer.GetPosition(0), 90f, Vector3.forward);
                    // The -1 factor puts the start point on the opposite edge from the forward
                    // pass, closing the outline across the start.
                    points_list.Add(perpendicular_dir_tmp.normalized * half_line_width * -1f + lineRenderer.GetPosition(0));
                }
            }
            else if (i == lineRenderer.positionCount - 1) //if last
            {
                if (isLoop == true)
                {
                    float angle = GetAngleMin(lineRenderer.GetPosition(lineRenderer.positionCount - 2), lineRenderer.GetPosition(lineRenderer.positionCount - 1), lineRenderer.GetPosition(0));
                    Vector3 perpendicular_dir_tmp = V3RotateAround(lineRenderer.GetPosition(lineRenderer.positionCount - 1) - lineRenderer.GetPosition(0), angle * 0.5f, Vector3.forward);

                    float addCurveValue = half_line_width;
                    float half_angle = Mathf.Abs(angle);
                    if (half_angle <= 40f)
                    {
                        half_angle = 40f;
                    }
                    float sinValue = Mathf.Sin(Mathf.Deg2Rad * half_angle * 0.5f);
                    addCurveValue = half_line_width / sinValue;
                    if (angle < 0)
                    {
                        addCurveValue = -addCurveValue;
                    }

                    points_list.Add(perpendicular_dir_tmp.normalized * addCurveValue + lineRenderer.GetPosition(lineRenderer.positionCount - 1));
                }
                else
                {
                    Vector3 perpendicular_dir_tmp = V3RotateAround(lineRenderer.GetPosition(i) - lineRenderer.GetPosition(i - 1), -90f, Vector3.forward);
                    // There is no negation here, unlike the forward pass, so this end point lies
                    // on the opposite edge.
                    points_list.Add(perpendicular_dir_tmp.normalized * half_line_width + lineRenderer.GetPosition(i));
                }
            }
            else
            {
                float angle = GetAngleMin(lineRenderer.GetPosition(i - 1), lineRenderer.GetPosition(i), lineRenderer.GetPosition(i + 1));
                Vector3 perpendicular_dir_tmp = V3RotateAround(lineRenderer.GetPosition(i + 1) - lineRenderer.GetPosition(i), angle * 0.5f, Vector3.forward);

                float addCurveValue = half_line_width;
                float half_angle = Mathf.Abs(angle);
                if (half_angle <= 40f)
                {
                    half_angle = 40f;
                }
                float sinValue = Mathf.Sin(Mathf.Deg2Rad * half_angle * 0.5f);
                addCurveValue = half_line_width / sinValue;
                // The sign test is inverted from the forward pass (a positive angle negates),
                // which mirrors each interior point onto the other edge. A straight run gives a
                // positive 180, so its offset flips to the far side.
                if (angle > 0)
                {
                    addCurveValue = -addCurveValue;
                }
                points_list.Add(perpendicular_dir_tmp.normalized * addCurveValue + lineRenderer.GetPosition(i));
            }
        }
        // On a loop, two more points are appended at the last position. Both use the joint formed
        // by the second-to-last, last and first positions, one taken along the last-to-first
        // segment in each direction.
        if (isLoop == true)
        {
            float angle = GetAngleMin(lineRenderer.GetPosition(lineRenderer.positionCount - 2), lineRenderer.GetPosition(lineRenderer.positionCount - 1), lineRenderer.GetPosition(0));
            Vector3 perpendicular_dir_tmp = V3RotateAround(lineRenderer.GetPosition(lineRenderer.positionCount - 1) - lineRenderer.GetPosition(0), angle * 0.5f, Vector3.forward);

            float addCurveValue = half_line_width;
            float half_angle = Mathf.Abs(angle);
            if (half_angle <= 40f)
            {
                half_angle = 40f;
            }
            float sinValue = Mathf.Sin(Mathf.Deg2Rad * half_angle * 0.5f);
            addCurveValue = half_line_width / sinValue;
            if (angle < 0)
            {
                addCurveValue = -addCurveValue;
            }
            points_list.Add(perpendicular_dir_tmp.normalized * addCurveValue + lineRenderer.GetPosition(lineRenderer.positionCount - 1));
        }

        if (isLoop == true)
        {
            float angle = GetAngleMin(lineRenderer.GetPosition(lineRenderer.positionCount - 2), lineRenderer.GetPosition(lineRenderer.positionCount - 1), lineRenderer.GetPosition(0));
            Vector3 perpendicular_dir_tmp = V3RotateAround(lineRenderer.GetPosition(0) - lineRenderer.GetPosition(lineRenderer.positionCount - 1), angle * 0.5f, Vector3.forward);

            float addCurveValue = half_line_width;
            float half_angle = Mathf.Abs(angle);
            if (half_angle <= 40f)
            {
                half_angle = 40f;
            }
            float sinValue = Mathf.Sin(Mathf.Deg2Rad * half_angle * 0.5f);
            addCurveValue = half_line_width / sinValue;
            if (angle < 0)
            {
                addCurveValue = -addCurveValue;
            }
            points_list.Add(perpendicular_dir_tmp.normalized * addCurveValue + lineRenderer.GetPosition(lineRenderer.positionCount - 1));
        }

        // points_list already holds Vector2 values, because Z was dropped by the implicit
        // conversion when each point was added. The copy only builds the array that the collider's
        // points property takes.
        new_points = new Vector2[points_list.Count];
        for (int i = 0; i < points_list.Count; i++)
        {
            new_points[i] = points_list[i];
        }
        collider.points = new_points;

        return collider;
    }

    #endregion 軌跡 (製作 PolygonCollider2D)

    
    #region Get 圆 Collider2D

    /// <summary>
    /// Returns pointCount + 3 points on a circle centred at the origin. They start at the top (0,
    /// radius) and step clockwise by 360 / pointCount degrees, and the three extra points repeat
    /// the first three. Example: radius 50 and pointCount 4 give (0,50), (50,0), (0,-50), (-50,0),
    /// then (0,50), (50,0), (0,-50).
    /// </summary>
    public static Vector2[] GetDrawCircleCollider(float radius = 50f, int pointCount = 100)
    {
        Vector2[] points = new Vector2[pointCount + 3];
        for (int i = 0; i < pointCount + 3; i++)
        {
            float x = Mathf.Sin(360f * i / pointCount * Mathf.Deg2Rad) * radius;
            float y = Mathf.Cos(360f * i / pointCount * Mathf.Deg2Rad) * radius;
            // For the trailing indices the angle restarts from zero, so the extra points reuse the
            // first angles instead of continuing past 360.
            if (pointCount <= i)
            {
                x = Mathf.Sin((360f * (i - pointCount) / pointCount) * Mathf.Deg2Rad) * radius;
                y = Mathf.Cos((360f * (i - pointCount) / pointCount) * Mathf.Deg2Rad) * radius;
            }
            points[i] = new Vector2(x, y);
        }
        return points;
    }

    #endregion Get 圆 Collider2D



    #region V3 get angle

    /// <summary>
    /// 向量的角度計算 result -180 ~180
    /// </summary>
    /// <param name="a">線段A頭</param>
    /// <param name="b">線段B頭同時也是計算點 交點</param>
    /// <param name="c">線段B尾</param>
    /// <returns></returns>
    public static float GetAngle(Vector3 a, Vector3 b, Vector3 c)
    {
        Vector3 aim = a - b;
        Vector3 offset = c - b;

        // The debug lines (green toward a, red toward c, 5 units long) are a visual aid in the
        // editor and do not affect the result.
        Debug.DrawLine(b, b + aim.normalized * 5, Color.green);
        Debug.DrawLine(b, b + offset.normalized * 5, Color.red);
        // Vector3.Angle gives the unsigned angle from 0 to 180 between the two arms, and the sign
        // comes from the cross product: it turns negative when the cross's Y or X component is
        // positive. Example: a=(1,0,0), b at the origin and c=(0,0,1) give 90, and the cross
        // (0,-1,0) leaves it positive.
        float resultAngle = Vector3.Angle(aim, offset);
        Vector3 c_ = Vector3.Cross(aim, offset);

        if (c_.y > 0 || c_.x > 0)
        {
            resultAngle = -resultAngle;
        }

        return resultAngle;
    }

    /// <summary>
    /// 向量的角度計算 result -180 ~180
    /// </summary>
    /// <param name="a">線段A頭</param>
    /// <param name="b">線段B頭同時也是計算點 交點</param>
    /// <param name="c">線段B尾</param>
    /// <returns></returns>
    public static float GetAngleMin(Vector3 a, Vector3 b, Vector3 c)
    {
        // Both vectors point into b (aim runs from a to b and offset from c to b), so
        // Vector3.Angle measures the corner's interior angle: 180 for a straight run, 90 for a
        // right-angle turn.
        Vector3 aim = b - a;
        Vector3 offset = b - c;

        Debug.DrawLine(b, b + aim.normalized * 5, Color.green);
        Debug.DrawLine(b, b + offset.normalized * 5, Color.red);
        Vector3 c_ = Vector3.Cross(aim, offset);
        // center is the incoming direction turned -90 degrees about Z. Its dot product with offset
        // tells which side of the incoming line c lies on, so the sign is read in the XY plane.
        Vector3 center = GetVerticalDir(b, a);
        float d_ = Vector3.Dot(center, offset);
        float resultAngle = Vector3.Angle(aim, offset);
        // A negative dot flips the sign. A zero dot means a, b and c are collinear or c coincides
        // with b, and the result is then set to 180. Example: a=(-1,0), b=(0,0) and c=(0,1) give
        // +90, while c=(0,-1) gives -90.
        if (d_ < 0)
        {
            resultAngle = -resultAngle;
        }
        else if (d_ == 0)
        {
            resultAngle = 180;
        }

        return resultAngle;
    }

    /// <summary>
    /// 向量的角度計算 result -180 ~180
    /// </summary>
    /// <param name="a">線段A頭</param>
    /// <param name="b">線段B頭同時也是計算點 交點</param>
    /// <param name="c">線段B尾</param>
    /// <returns></returns>
    public static float GetAngleMax(Vector3 a, Vector3 b, Vector3 c)
    {
        // Here aim is the incoming direction and offset the outgoing one, so Vector3.Angle is the
        // turn angle: 0 for a straight run, 90 for a right-angle turn. The sign comes from the Y
        // of their cross product, which reads turns in the XZ plane.
        Vector3 aim = b - a;
        Vector3 offset = c - b;

        Debug.DrawLine(b, b + aim.normalized * 5, Color.green);
        Debug.DrawLine(b, b + offset.normalized * 5, Color.red);
        Vector3 c_ = Vector3.Cross(aim, offset);
        Vector3 center = GetVerticalDir(b, a);
        float d_ = Vector3.Dot(aim, offset);
        float resultAngle = Vector3.Angle(aim, offset);
        if (c_.y < 0)
        {
            resultAngle = -resultAngle;
        }
        else if (c_.y == 0)
        {
            // When the cross product has no Y component, the dot product of the two directions
            // decides the result: 0 when it is negative, 180 when it is positive, and unchanged
            // when it is zero too.
            if (d_ < 0)
            {
                resultAngle = 0;
            }
            else if (d_ > 0)
            {
                resultAngle = 180;
            }
        }
        return resultAngle;
    }
    #endregion V3 get angle


    #region V3 轉向量
    ///<summary>
    ///處理向量原點 ： 以 軸繞自身軸心轉向量
    /// <param name="source">目標向量</param>
    /// <param name="angle">轉幾度</param>
    /// <param name="axis">繞自己的軸Ex：睇住body的 右x 上y 面前z</param>
    ///</summary>
    public static Vector3 V3RotateAround(Vector3 source, float angle, Vector3 axis)
    {
        // Rotates the vector about an axis through the origin, so only its direction changes.
        // Example: (1,0,0) turned 90 degrees about Vector3.forward gives (0,1,0).
        return Quaternion.AngleAxis(angle, axis) * source;
    }

    ///<summary>
    ///已 中心點 繞的 軸 轉向量
    /// <param name="center">繞圓心點</param>
    /// <param name="angle">轉幾度</param>
    /// <param name="axis">繞著的軸</param>
    ///</summary>
    public static Vector3 V3RotateRound(Vector3 position, Vector3 center, Vector3 axis, float angle)
    {
        // Subtracting center moves the pivot to the origin, so rotating there and adding center
        // back turns position around center. Example: position (2,0,0) and center (1,0,0), turned
        // 90 degrees about Vector3.forward, give (1,1,0).
        Vector3 point = Quaternion.AngleAxis(angle, axis) * (position - center);
        return center + point;
    }

    #endregion V3 轉向量

    #region V3 垂直方向

    /// <summary>
    /// A往B之後的垂直方向
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    public static Vector3 GetVerticalDir(Vector3 a, Vector3 b)
    {
        Vector3 aim = a - b;
        // Normalises a - b and turns it -90 degrees about Z, giving a unit vector clockwise of
        // that direction in the XY plane. Example: a=(1,0,0) with b at the origin gives (0,-1,0).
        return Quaternion.Euler(0, 0, -90f) * aim.normalized;
    }

    #endregion V3 垂直方向


    #region Get Camera各角落座標

    /// <summary>
    /// 用各種拿取各角座標
    /// </summary>
    /// <param name="pos"></param>
    /// <param name="right"></param>
    /// <param name="up"></param>
    /// <param name="forward"></param>
    /// <param name="fieldOfView"></param>
    /// <param name="aspect"></param>
    /// <param name="distance"></param>
    /// <param name="scaleX"></param>
    /// <param name="scaleY"></param>
    /// <returns></returns>
    public static Vector3[] GetScreenCorners(Vector3 pos, Vector3 right, Vector3 up, Vector3 forward, float fieldOfView, float aspect, float distance, float scaleX, float scaleY)
    {
        Vector3[] points = new Vector3[4];
        // Builds the rectangle that the view frustum cuts at distance along forward. The half
        // height is distance × tan(fov/2), and the half width is that times aspect. Example: fov
        // 60, distance 10 and aspect 16/9 give about 5.77 by 10.26. The corner order is top-left,
        // top-right, bottom-left, bottom-right.
        float halffov = fieldOfView / 2 * Mathf.Deg2Rad;
        float height = distance * Mathf.Tan(halffov);
        float width = height * aspect;
        points[0] = pos - right * width;
        points[0] += up * height;
        points[0] += forward * distance;
        points[1] = pos + right * width;
        points[1] += up * height;
        points[1] += forward * distance;
        points[2] = pos - right * width;
        points[2] -= up * height;
        points[2] += forward * distance;
        points[3] = pos + right * width;
        points[3] -= up * height;
        points[3] += forward * distance;
        // The scales multiply the world X and Y components, so they stretch the corners about the
        // world origin, not about pos or the rectangle's centre.
        points[0].y *= scaleY;
        points[1].y *= scaleY;
        points[2].y *= scaleY;
        points[3].y *= scaleY;
        points[0].x *= scaleX;
        points[1].x *= scaleX;
        points[2].x *= scaleX;
        points[3].x *= scaleX;
        return points;
    }

    public static Vector3[] GetScreenCorners(Vector3 pos, Vector3 right, Vector3 up, Vector3 forward, float fieldOfView, float aspect, float distance, float scale = 1f, float top = 0f, float down = 1f)
    {
        Vector3[] points = new Vector3[4];
        float halffov = fieldOfView / 2 * Mathf.Deg2Rad;
        // scale grows or shrinks both half extents before the corners are placed.
        float height = distance * scale * Mathf.Tan(halffov);
        float width = height * aspect;
        points[0] = pos - right * width;
        points[0] += up * height;
        points[0] += forward * distance;
        points[1] = pos + right * width;
        points[1] += up * height;
        points[1] += forward * distance;
        points[2] = pos - right * width;
        points[2] -= up * height;
        points[2] += forward * distance;
        points[3] = pos + right * width;
        points[3] -= up * height;
        points[3] += forward * distance;
        // top moves the top edge's Y toward the bottom: 0 keeps it, 1 drops it to the bottom, and
        // 0.25 places it a quarter of the way down.
        points[0].y = Mathf.Lerp(points[0].y, points[2].y, top);
        // down moves the bottom edge's Y from the top: 1 keeps it and 0 raises it to the top. It
        // reads points[1].y while that still holds the untrimmed top, so this step must come
        // before points[1] is copied from points[0].
        points[2].y = Mathf.Lerp(points[1].y, points[3].y, down);
        points[1].y = points[0].y;
        points[3].y = points[2].y;
        return points;
    }

    /// <summary>
    /// 用Camera拿取各角座標
    /// </summary>
    /// <param name="camera"></param>
    /// <param name="distance"></param>
    /// <param name="scale"></param>
    /// <param name="top"></param>
    /// <returns></returns>
    public static Vector3[] GetScreenCorners(Camera camera, float distance, float scale = 1f, float top = 0f, float down = 1f)
    {
        Vector3[] points = new Vector3[4];
        // Same computation as the overload above, with the camera's position, axes, vertical
        // fieldOfView and aspect filled in.
        float halffov = camera.fieldOfView / 2 * Mathf.Deg2Rad;
        float aspect = camera.aspect;
        float height = distance * scale * Mathf.Tan(halffov);
        float width = height * aspect;
        points[0] = camera.transform.position - camera.transform.right * width;
        points[0] += camera.transform.up * height;
        points[0] += camera.transform.forward * distance;
        points[1] = camera.transform.position + camera.transform.right * width;
        points[1] += camera.transform.up * height;
        points[1] += camera.transform.forward * distance;
        points[2] = camera.transform.position - camera.transform.right * width;
        points[2] -= camera.transform.up * height;
        points[2] += camera.transform.forward * distance;
        points[3] = camera.transform.position + camera.transform.right * width;
        points[3] -= camera.transform.up * height;
        points[3] += camera.transform.forward * distance;
        points[0].y = Mathf.Lerp(points[0].y, points[2].y, top);
        points[2].y = Mathf.Lerp(points[1].y, points[3].y, down);
        points[1].y = points[0].y;
        points[3].y = points[2].y;
        return points;
    }
    #endregion Get Camera各角落座標
    #region JsonData

    /// <summary>
    /// 用catchKey 當作出現錯誤時回傳的備用參數
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="Json_LineData"></param>
    /// <param name="key">json内点位置</param>
    /// <param name="catchKey">catch到的值</param>
    /// <returns></returns>
    public static T JsonTryGetData<T>(JsonData Json_LineData, string key, T catchKey)
    {
        try
        {
            // Reads the value as text and converts it with Convert.ChangeType, so a stored 12 read
            // as int gives 12. Any exception while reading the key or converting, such as "abc" as
            // int, returns catchKey instead.
            return (T)Convert.ChangeType(Json_LineData[key].ToString(), typeof(T));
        }
        catch (Exception)
        {
            return catchKey;
        }
    }

    #endregion JsonData

    #region 隨機抽取

    public static List<T> GetRandomList<T>(List<T> myList)
    {
        System.Random ran = new System.Random();
        List<T> ls = new List<T>();
        foreach (T item in myList)
        {
            // Inserting each item at a random index from 0 to the current count builds a shuffled
            // copy, and myList itself is left as it was.
            ls.Insert(ran.Next(ls.Count + 1), item);
        }
        return ls;
    }

    public static List<T> GetRandomList<T>(List<T> myList, int count)
    {
        // Works on a copy and removes each pick, so items are drawn without repeats. count must
        // not exceed myList.Count, because drawing from the emptied copy throws.
        List<T> ls = new List<T>(myList);
        System.Random ran = new System.Random();
        List<T> picks = new List<T>();
        for (int i = 0; i < count; i++)
        {
            int index = ran.Next(ls.Count);
            picks.Add(ls[index]);
            ls.RemoveAt(index);
        }
        return picks;
    }

    #endregion 隨機抽取

    #region 抽取字串內隨機分割物

    //抓取字串中的隨機字串
    public static string GetRandomString(this string str)
    {
        string[] strArray = str.Split(new string[] { "|||" }, StringSplitOptions.None);
        // Splits on the literal "|||" and picks one piece with the integer Random.Range, whose
        // upper bound is exclusive. Example: "a|||b|||c" returns a, b or c, and a string without
        // the separator returns itself.
        return strArray[UnityEngine.Random.Range(0, strArray.Length)];
    }
    #endregion 抽取字串內隨機分割物

    #region 隨機抽取

    public static T GetRandom<T>(List<T> myList)
    {
        // The integer Random.Range excludes the upper bound, so every index from 0 to Count-1 can
        // come back. An empty list makes index 0 out of range and throws.
        return myList[UnityEngine.Random.Range(0, myList.Count)];
    }

    #endregion 隨機抽取

    #region 時間

    public static double GetCurrentTime()
    {
        // Counts from the Unix epoch using the local clock (DateTime.Now), so the value differs
        // from a UTC timestamp by the device's time-zone offset. The same holds for the day and
        // millisecond variants below.
        var startTime = DateTime.Now;
        var timeSpan = startTime.Subtract(new DateTime(1970, 1, 1, 0, 0, 0));
        return timeSpan.TotalSeconds;//以秒作回傳
    }

    public static double GetCurrentTimeInDays()
    {
        var startTime = DateTime.Now;
        var timeSpan = startTime.Subtract(new DateTime(1970, 1, 1, 0, 0, 0));
        return timeSpan.TotalDays;//以天作回傳
    }

    /// <summary>
    /// 取得現在時間 單位是毫秒
    /// </summary>
    /// <returns></returns>
    public static double GetCurrentTimeInMills()
    {
        var startTime = DateTime.Now;
        var timeSpan = startTime.Subtract(new DateTime(1970, 1, 1, 0, 0, 0));
        return timeSpan.TotalMilliseconds;//以毫秒作回傳
    }

    #endregion 時間

    #region UI設置Text

    /// <summary>
    /// 取得物件Text的文字顯示修改
    /// </summary>
    /// <param name="obj">Text物件</param>
    /// <param name="value">設置項目</param>
    public static void SetText(this GameObject obj, string value)
    {
        // Replaces the two-character sequence backslash-n with the platform newline, so text
        // carrying a literal \n shows on separate lines. A GameObject without a Text component is
        // left unchanged.
        var component = obj.GetComponent<Text>();
        if (component != null)
            component.text = value.Replace("\\n", System.Environment.NewLine);
    }

    /// <summary>
    /// 取得物件Text的文字顯示修改
    /// </summary>
    /// <param name="objText">Text物件</param>
    /// <param name="value">設置項目</param>
    public static void SetText(this Text objText, string value)
    {
        // Unlike the GameObject overload there is no null check, so objText must exist.
        objText.text = value.Replace("\\n", System.Environment.NewLine);
    }

    public static void SetTimeText(this Text text, string preFix, int time)
    {
        // Only the Minutes and Seconds parts of the TimeSpan are shown, so hours drop out: 3725
        // seconds (1 h 2 min 5 s) displays as "02:05".
        var timeSpan = TimeSpan.FromSeconds(time);
        text.text = preFix + string.Format("{0:D2}:{1:D2}", timeSpan.Minutes, timeSpan.Seconds);
    }

    public static void SetTimeText(this Text text, int time)
    {
        var timeSpan = TimeSpan.FromSeconds(time);
        text.text = string.Format("{0:D2}:{1:D2}", timeSpan.Minutes, timeSpan.Seconds);
    }

    public static void SetNumberText(this Text text, float number, string preFix = "")
    {
        string str = "";

        // Abbreviates from the largest unit down with one decimal: 1234567 becomes "1.2M" and 2500
        // becomes "2.5K". Values under 1000, including all negatives, use the plain ToString.
        if (number >= 1000000000)
            str = (number / 1000000000).ToString("0.0") + "B";
        else if (number >= 1000000)
            str = (number / 1000000).ToString("0.0") + "M";
        else if (number >= 1000)
            str = (number / 1000).ToString("0.0") + "K";
        else
            str = number.ToString();

        // A non-empty preFix is used as a format string with {0} as the number's slot, as in
        // "Score {0}". A prefix without {0} replaces the number entirely.
        if (preFix.Length > 0)
            text.text = string.Format(preFix, str);
        else
            text.text = str;
    }

    /// <summary>
    /// 10為底 科學計數法
    /// 把一個數 拆成 a * （10的b次方）
    /// </summary>
    /// <param name="num"></param>
    /// <param name="newNum"></param>
    /// <param name="power"></param>
    public static void ToScientificCount(float num, out float newNum, out int power)
    {
        int sign = 1;

        // The sign is taken off first because Log10 needs a positive input, and it is restored on
        // the mantissa. Example: -1234 gives newNum -1.234 and power 3.
        if (num < 0)
        {
            num = num * -1;
            sign = -1;
        }

        // Rounded down, so 0.05 gives 5 and power -2; zero gives 0 and power 0.
        power = num == 0 ? 0 : Mathf.FloorToInt(Mathf.Log10(num));
        newNum = sign * num / Mathf.Pow(10, power);
    }

    public static void ToPower(float num, int oldpower, out float newNum)
    {
        newNum = num / Mathf.Pow(10, oldpower);
        // Divides num by 10 to the power oldpower. If the float's default text form uses E
        // notation, the value is replaced by 0; for example, 1 with oldpower 10 gives 1E-10 and so
        // becomes 0.
        if (newNum.ToString().Contains("E"))
        {
            newNum = 0;
        }
    }
    #endregion UI設置Text
    #region Other

    /// <summary>
    /// 慢動作 讓Time.timeScale 從目前值漸變到 endValue
    /// </summary>
    /// <param name="endValue"></param>
    /// <param name="tweentime"></param>
    public static void TimeSlow(float endValue, float tweentime)
    {
        // Each tween step writes Time.timeScale and also sets fixedDeltaTime to the GameSetting
        // base value times the new scale, so physics steps keep pace: base 0.02 at scale 0.5 gives
        // 0.01. SetUpdate(true) runs the tween on unscaled time, so it keeps progressing even
        // while it drives timeScale toward zero.
        DOTween.To(() => Time.timeScale, (a) => { Time.timeScale = a; Time.fixedDeltaTime = GameSetting.Instance.f_FixedDeltaTime * Time.timeScale; }, endValue, tweentime).SetUpdate(true);
    }

    /// <summary>
    /// 手機觸動
    /// </summary>
    /// <param name="tapticImpactType"></param>
    public static void TapticImpact(MTApplication.TapticImpactType tapticImpactType)
    {
        // The haptic call fires only when PlayerPrefsManager reports nothing remaining under the
        // "TapticImpact" key. Right after firing, a remaining time of 0.05 is stored under the
        // same key, which gates the calls that follow.
        if (PlayerPrefsManager.IsRemainingTimeing("TapticImpact", 5) == false)
        {
            GameApplication.Instance.TapticImpact(tapticImpactType);
            PlayerPrefsManager.SetRemainingTime("TapticImpact", 0.05);
        }
    }

    #endregion Other


}
