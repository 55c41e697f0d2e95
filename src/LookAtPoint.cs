/*
 * Every frame, including in the editor, turns this object to face its parent's position.
 */
using UnityEngine;

[ExecuteInEditMode] 
public class LookAtPoint : MonoBehaviour 
{
    public Vector3 lookAtPoint = Vector3.zero;

    void LateUpdate() 
    {              
        lookAtPoint = transform.parent.transform.position;
        transform.LookAt(lookAtPoint); 
    } 
}
