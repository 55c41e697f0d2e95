/*
 * Fires Enter once when the target object comes inside an axis-aligned box around this object, and
 * Exit once when it leaves. objectInRange holds the previous frame's result, so events fire only
 * on a change of state.
 */
using System;
using UnityEngine;

public class ActiveArea : BaseComponent
{
    [Space(10f)]
    [Header("Active Area Settings")]
    [Space(10f)]
    public GameObject targetObject;

    private Vector3 radius;

    private bool objectInRange;

    internal override void Init()
    {
        base.Init();
        if (collider != null)
        {
            // The half-sizes are read before the collider is destroyed. With no collider, the box
            // reaches 1 unit each way, so a target 0.8 away on every axis is inside.
            radius = collider.bounds.extents;
            Destroy(collider);
        }
        else
        {
            radius = Vector3.one;
        }
    }

    public void Update()
    {
        if (!isEnabled)
        {
            return;
        }
        Vector3 target = targetObject.transform.position;
        Vector3 position = gameObject.transform.position;
        bool inRange = Math.Abs(position.x - target.x) <= radius.x && Math.Abs(position.y - target.y) <= radius.y && Math.Abs(position.z - target.z) <= radius.z;
        if (inRange && objectInRange == false)
        {
            DispatchEvent(BaseComponent.ComponentEventType.Enter);
        }
        else if (!inRange && objectInRange == true)
        {
            DispatchEvent(BaseComponent.ComponentEventType.Exit);
        }

        objectInRange = inRange;

    }
}
