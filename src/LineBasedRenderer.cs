/*
 * Scrolls the laser line's texture sideways, lowering its offset by laserTexOffsetSpeed per
 * second.
 */
using UnityEngine;

public class LineBasedRenderer : MonoBehaviour {

    public float laserTexOffsetSpeed = 1f;
    public LineRenderer laserLineRenderer;
    private float laserTextureOffset;

    void Update()
    {
        laserLineRenderer.material.mainTextureOffset = new Vector2(laserTextureOffset, 0);
        laserTextureOffset -= Time.deltaTime * laserTexOffsetSpeed;
    }
}
