/*
 * Keeps the camera aimed at the player plus a fixed offset. It snaps once, one frame after start,
 * then eases toward the target each LateUpdate. Clearing moveCamera stops both.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraControl : MonoBehaviour
{

    public Transform playerPosition;
    public bool moveCamera = true;
    public float smoothing = 7f;
    public Vector3 offset = new Vector3(0f, 1.5f, 0f);

    IEnumerator Start()
    {

        if (!moveCamera) {
            yield break;
        }

        yield return null;
        transform.rotation = Quaternion.LookRotation(playerPosition.position - transform.position + offset);

    }

    void LateUpdate()
    {
        if (!moveCamera) {
            return;
        }

        var targetRotation = Quaternion.LookRotation(playerPosition.position - transform.position + offset);
        // With smoothing 7 at 60 fps, t is about 0.12, so each frame closes about 12% of the
        // remaining angle.
        transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * smoothing);
    }

}
