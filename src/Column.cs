/*
 * Raises and lowers a column and its extruding part using timed LeanTween moves with sounds, and
 * switches its NavMeshObstacle off when lowering.
 */
using UnityEngine;
using UnityEngine.AI;

[RequireComponent (typeof(NavMeshObstacle))]
public class Column : MonoBehaviour
{
    public float topY;
    public float bottomY;
    public int interactable;
    public int cutScene;
    public Vector3 extrudeEnd;

    public GameObject extrude;
    Vector3 extrudeStart;
    NavMeshObstacle navMeshObstacle;

    private void Start()
    {
        // Cached so BringDown can return the extrude to where it began.
        extrudeStart = extrude.transform.localPosition;
        navMeshObstacle = GetComponent<NavMeshObstacle>();
    }

    public void Rise()
    {
        LeanTween.moveLocalY(gameObject, topY, 1f).setEaseOutCubic().setDelay(1f).setOnStart(()=>
        {
            Sounds.instance.Play("scratch", 0.6f, true);
        });

        // Starts at 2.2 s, after the column's 1 s delay plus its 1 s rise, so the extrude slides
        // out once the column is up.
        LeanTween.moveLocal(extrude, extrudeEnd, 1f).setEaseOutCubic().setDelay(2.2f);
    }

    public void BringDown()
    {
        // Disabled at once so agents can path through while the column lowers. The extrude
        // retracts first, and the column follows at 2.2 s.
        navMeshObstacle.enabled = false;
        LeanTween.moveLocalY(gameObject, bottomY, 1f).setEaseOutCubic().setDelay(2.2f).setOnStart(()=>
        {
            Sounds.instance.Play("scratch", 0.6f, true);
        });

        LeanTween.moveLocal(extrude, extrudeStart, 1f).setEaseOutCubic().setDelay(1f).setOnStart(() => {
            Sounds.instance.Play("concreteMove2", 0.5f, true);
        }).setOnComplete(()=> {
            Sounds.instance.Play("blockedRotation", 0.5f, true);
        });
    }

}
