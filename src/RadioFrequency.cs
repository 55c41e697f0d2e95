/*
 * Draws an animated sine wave on a LineRenderer. Each frame, amplitude eases toward
 * targetAmplitude and the points are laid out along x. SetColor sets the line's end colors
 * directly, while the start and end color fields take effect only when SetLineColorKeyPosition
 * builds a gradient.
 */
using UnityEngine;

public class RadioFrequency : MonoBehaviour
{
    public LineRenderer lr;

    public int lengthOfLineRenderer = 20;

    public float amplitude = 1f;

    public float speed = 1f;

    public float frequency = 0.5f;

    public float dampening = 0.1f;

    public Vector3 startPosition;

    public float targetAmplitude;

    private float velocity;

    public Color startColor;
    public Color endColor;

    private void Start()
    {
        // The target starts equal to the initial amplitude, so the wave stays steady until a new
        // target is set.
        targetAmplitude = amplitude;
        if (lr.material == null)
        {
            lr.material = new Material(Shader.Find("Particles/Additive"));
        }
        lr.positionCount = lengthOfLineRenderer;
    }

    private void Update()
    {
        // dampening is SmoothDamp's smoothing time, so larger values change the amplitude more
        // slowly.
        amplitude = Mathf.SmoothDamp(amplitude, targetAmplitude, ref velocity, dampening);
        for (int i = 0; i < lengthOfLineRenderer; i++)
        {
            // frequency sets the x spacing: with frequency 0.5, point 3 sits 1.5 past
            // startPosition.x. Each point's phase is offset by its index.
            Vector3 pos = new Vector3(startPosition.x + i * frequency, startPosition.y + amplitude * Mathf.Sin(Time.time * speed + i), startPosition.z);
            lr.SetPosition(i, pos);
        }
    }

    public void SetTarget(float amp)
    {
        targetAmplitude = amp;
    }

    public void SetColor(Color col)
    {
        lr.startColor = col;
        lr.endColor = col;
    }

    public void SetDampening(float damp)
    {
        dampening = damp;
    }

    public void SetLineColorToFixed()
    {
        var gradient = lr.colorGradient;
        gradient.mode = GradientMode.Fixed;
        lr.colorGradient = gradient;
    }

    public void SetLineStartColor(Color color)
    {
        startColor = color;
    }

    public void SetLineEndColor(Color color)
    {
        endColor = color;
    }

    public void SetLineColorKeyPosition(float value)
    {
        var gradient = new Gradient();
        gradient.mode = GradientMode.Fixed;
        // In fixed mode the line is endColor up to the key position and startColor after it. A
        // value of 0.25 colors the first quarter.
        gradient.SetKeys(
            new GradientColorKey[] { new GradientColorKey(endColor, value), new GradientColorKey(startColor, 1.0f) },
            new GradientAlphaKey[] { new GradientAlphaKey(1.0f, 0.0f), new GradientAlphaKey(1.0f, 1.0f) }
        );
        lr.colorGradient = gradient;
    }
}
