/*
 * Draws a Perlin-noise wave on a LineRenderer and scrolls it leftward. Start spreads PointCount
 * points over x from 0 to 1. MoveLine shifts heights one point left every updateTime seconds and
 * samples a fresh height for the last point. SetStrengh changes the wave height, which Update then
 * eases back to its starting value.
 */
using UnityEngine;

public class ShowLineEffect : MonoBehaviour
{
    public int PointCount = 10;
    public float length = 1f;
    public float rate = 1f;
    public float moveSpeed = 1f;
    public float strengh = 1f;

    public float updateTime = 0.1f;


    LineRenderer line;

    Vector3[] points;

    float m_strengh;

    float m_updatetime;

    float time = 0f;

    // Use this for initialization
    void Start()
    {
        m_strengh = strengh;
        line = GetComponent<LineRenderer>();
        line.positionCount = PointCount;
        points = new Vector3[PointCount];
        CalcNoiseFirst();
    }

    // Update is called once per frame
    void Update()
    {
        MoveLine();
        // SetStrengh sets time to 0 and nothing here advances it, so the blend factor is about
        // twice deltaTime; at 60 fps, about 0.033 of the gap closes each frame.
        strengh = Mathf.Lerp(strengh, m_strengh,time + Time.deltaTime * 2f);
    }

    void CalcNoise()
    {
        for (int i = 0; i < PointCount; i++)
        {
            float linePosition = (1.0f / ((float)PointCount - 1)) * i;
            float waveSample = (Mathf.PerlinNoise((linePosition) * rate + Time.time * moveSpeed, 0f) - 0.5f);
            points[i] = new Vector3(linePosition, waveSample * strengh, 0);
        }

        line.SetPositions(points);
    }

    void CalcNoiseFirst()
    {
        for (int i = 0; i < PointCount; i++)
        {
            float linePosition = (1.0f / ((float)PointCount - 1)) * i;
            float waveSample = (Mathf.PerlinNoise((linePosition) * rate, 0f) - 0.5f);
            points[i] = new Vector3(linePosition, waveSample * strengh, 0);
        }

        line.SetPositions(points);
    }

    void MoveLine()
    {
        m_updatetime += Time.deltaTime; 

        if(m_updatetime > updateTime)
        {
            for (int i = 0; i < PointCount; i++)
            {
                if (i < PointCount -1)
                {
                    // Each point copies from i+1 before that point is overwritten, so heights move
                    // one slot toward x = 0. The last point's Perlin sample minus 0.5 is centred
                    // on zero and scaled by the current strengh.
                    points[i] = new Vector3(points[i].x, points[i+1].y, points[i].z);
                }
                else
                {
                    points[i] = new Vector3(points[i].x, (Mathf.PerlinNoise(Time.time * rate, 0f) - 0.5f) * strengh, points[i].z);
                }
            }
            m_updatetime = 0f;
        }

        line.SetPositions(points);
    }

    public void SetStrengh(float s)
    {
        strengh = s;
        time = 0;
    }
}
