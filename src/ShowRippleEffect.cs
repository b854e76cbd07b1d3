/*
 * Draws a waveform on a RawImage texture, with a float per pixel column holding a half-height.
 * SetStrengh picks an amplitude and three random burst starts, then bakes bursts into that array.
 * UpdateRipple runs every frame: it eases each column toward 1 and repaints a background with a
 * vertical bar per column centred on the middle row. Pixels is allocated in Start, so baking needs
 * Start to have run.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowRippleEffect : MonoBehaviour
{
    [Header("波动值")]
    public float Amplitude = 5f;

    [Header("波动系数")]
    public float rate = 1f;
    [Header("平复速度")]
    public float time = 1f;
    [Header("平复速度")]
    public Vector3 v3_RippleImpact = new Vector3(1.1f, 1.2f, 1.3f);

    public Color color_Ripple;
    public Color color_Backgroud;

    int width = 400;
    int height = 200;
    Texture2D texture;
    RawImage rawImage;

    float m_Amplitude;

    float[] Pixels;

    int randomA;
    int randomB;
    int randomC;

    int lengthA;
    int lengthB;
    int lengthC;


    private void Awake()
    {
        rawImage = GetComponent<RawImage>();
    }

    // Use this for initialization
    void Start()
    {
        width = (int)rawImage.rectTransform.sizeDelta.x;
        height = (int)rawImage.rectTransform.sizeDelta.y;

        Pixels = new float[width];

        m_Amplitude = Amplitude;

        texture = new Texture2D(width, height);
        rawImage.texture = texture;
    }

    public enum RippleImpactType
    {
        Light,
        Medium,
        Heavy
    }

    public void SetStrengh(RippleImpactType type)
    {
        // The three cases differ only in which component of v3_RippleImpact becomes Amplitude.
        switch (type)
        {
            case RippleImpactType.Light:
                Amplitude = v3_RippleImpact.x;

                // Integer Random.Range excludes its maximum. With width 400, the starts fall in
                // 10..132, 133..265 and 266..343; the last bound leaves room for a 55-column
                // burst.
                randomA = UnityEngine.Random.Range(10, width / 3);
                randomB = UnityEngine.Random.Range(width / 3, width / 3 * 2);
                randomC = UnityEngine.Random.Range(width / 3 * 2, width / 3 * 3 - 55);

                lengthA = 55;
                lengthB = 55;
                lengthC = 55;

                break;
            case RippleImpactType.Medium:
                Amplitude = v3_RippleImpact.y;

                randomA = UnityEngine.Random.Range(10, width / 3);
                randomB = UnityEngine.Random.Range(width / 3, width / 3 * 2);
                randomC = UnityEngine.Random.Range(width / 3 * 2, width / 3 * 3 - 55);

                lengthA = 55;
                lengthB = 55;
                lengthC = 55;
                break;
            case RippleImpactType.Heavy:
                Amplitude = v3_RippleImpact.z;

                randomA = UnityEngine.Random.Range(10, width / 3);
                randomB = UnityEngine.Random.Range(width / 3, width / 3 * 2);
                randomC = UnityEngine.Random.Range(width / 3 * 2, width / 3 * 3 - 55);

                lengthA = 55;
                lengthB = 55;
                lengthC = 55;
                break;
        }

        BakeAudioWaveform();
    }

    // Update is called once per frame
    void Update()
    {
        // The a key repaints a second time in the same frame, so the easing toward 1 runs twice.
        if (Input.GetKeyDown("q"))
        {
            SetStrengh(RippleImpactType.Heavy);
        }
        if (Input.GetKeyDown("w"))
        {
            SetStrengh(RippleImpactType.Medium);
        }
        if (Input.GetKeyDown("e"))
        {
            SetStrengh(RippleImpactType.Light);
        }
        if (Input.GetKeyDown("a"))
        {
            UpdateRipple();
        }
        UpdateRipple();

    }

    public void BakeAudioWaveform()
    {
        int length = 0;
        int posindex = 0;
        int posrand = 0;

        for (int i = 0; i < Pixels.Length; i++)
        {
            // posindex walks bursts A, B and C in order. Column 0 is before randomA, which is at
            // least 10, so A is chosen at once; B takes over past A's end, and C takes over past
            // B's end. Columns outside bursts and ramps keep their old values.
            if (i < randomA && posindex == 0)
            {
                posrand = randomA;
                length = lengthA;
                posindex++;
            }
            else if (i >= randomA + lengthA && posindex == 1)
            {
                posrand = randomB;
                length = lengthB;
                posindex++;
            }
            else if (i >= randomB + lengthB && posindex == 2)
            {
                posrand = randomC;
                length = lengthC;
                posindex++;
            }

            if (i >= posrand - 10 && i < posrand + length + 10 && i >= posrand && i < posrand + length)
            {
                float columnHeight = Mathf.PerlinNoise((1f / ((float)i - posrand - 1) * i) * rate, 0f) * (Amplitude * Random.Range(1f, 1.3f));
                Pixels[i] = columnHeight;

                /*起始环绕*/
                if(i == posrand)
                {
                    for (int j = i; j > i - 10 && j > 0; j--)
                    {
                        // The lead-in ramp factor runs from 1 at j = i down to 0.1 at j = i - 9,
                        // times a random 0.3..1. Column 0 is never written because of j > 0.
                        Pixels[j] = columnHeight * (10 - i + j) / 10 * Random.Range(0.3f, 1f);
                    }
                }
                /*结尾环绕*/
                if(i == posrand + length - 1)
                {
                    for (int j = posrand + length; j < posrand + length + 10 && j < Pixels.Length; j++)
                    {
                        // The tail ramp factor is 0.9 on the first column after the burst and 0 on
                        // the tenth, stopping at the array's end.
                        Pixels[j] = columnHeight * (10 - (j - posrand - length + 1)) / 10 * Random.Range(0.3f, 1f);
                    }
                }
            }
        }
    }

    private void UpdateRipple()
    {
        /*背景色*/
        Color[] colors = new Color[width * height];
        for (int i = 0; i < colors.Length; i++)
        {
            colors[i] = color_Backgroud;
        }
        texture.SetPixels(0, 0, width, height, colors);

        /*画波纹*/
        int halfHeight = height / 2;
        for (int i = 0; i < Pixels.Length; i++)
        {
            // At time 1 and 60 fps, a column closes about 0.033 of its gap to 1 per frame, so
            // bursts flatten to a thin baseline.
            var columnHeight = Mathf.Lerp(Pixels[i], 1, time * Time.deltaTime * 2);
            Pixels[i] = columnHeight;
            // The height is truncated to int and the span is inclusive, so a height of 1 paints
            // three rows.
            int loopstar = halfHeight - (int)columnHeight;
            int loopend = halfHeight + (int)columnHeight;
            for (int j = loopstar; j <= loopend; j++)
            {
                texture.SetPixel(i, j, color_Ripple);
            }
        }

        texture.Apply();
    }
}
