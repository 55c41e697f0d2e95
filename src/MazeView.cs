/*
 * Runs a ball maze in which held MazeControl buttons move the ball each frame. Raycasts in four
 * directions stop moves into nearby walls, and the puzzle completes when the ball comes within
 * EXIT_THRESHHOLD of exitPosition. Init must run before Update acts, and Update works only between
 * Open and Close.
 */
using UnityEngine;

/**
 * MazeView.cs
 *
 */
public class MazeView : Puzzle
{
    // Static classes

    // Consts
    private static float EXIT_THRESHHOLD = 0.03f;

    // Public
    public GameObject ball;
    public MazeControl[] controls;
    public float playerSpeed = 0.25f;
    public float limitOffset = 0.014f;

    // Private
    private Vector3 exitPosition = new Vector3(0.0f, -0.7f, -0.47f);
    private Vector3 velocity;
    private Vector3 targetPosition;
    RaycastHit hitUp;
    RaycastHit hitDown;
    RaycastHit hitLeft;
    RaycastHit hitRight;
    private bool doUpdate, inited;

    internal override void Init()
    {
        base.Init();

        // targetPosition holds the ball's local position and is the only value GetMovement
        // changes.
        targetPosition = ball.transform.localPosition;

        inited = true;
    }

    internal override void OnUpdate(IPuzzlePart puzzlePart = null)
    {
        base.OnUpdate(puzzlePart);

        // For example, a ball at 0.02 from the exit completes the puzzle, while one at 0.03 does
        // not.
        if (!isComplete && Vector3.Distance(ball.transform.localPosition, exitPosition) < EXIT_THRESHHOLD)
        {
            OnComplete();
        }
    }

    // While open, a held control moves the ball; a wall closer than limitOffset along the step
    // stops it, and OnUpdate completes the maze once the ball is at the exit.
    void Update()
    {
        if (!doUpdate || !inited || isComplete) return;

        Vector3 lastPosition = targetPosition;
        GetMovement();
        RayCast();
        // The local step is converted to world space so the dot product with world hit points
        // below measures whether a wall lies ahead of the move.
        Vector3 step = ball.transform.parent.TransformDirection(targetPosition - lastPosition);
        foreach (RaycastHit hit in new[] { hitUp, hitDown, hitLeft, hitRight })
        {
            // A positive dot product means the hit is on the side the ball is moving toward, so
            // walls beside or behind it never block.
            if (hit.collider != null && hit.distance < limitOffset && Vector3.Dot(step, hit.point - ball.transform.position) > 0f)
            {
                targetPosition = lastPosition;
            }
        }
        ball.transform.localPosition = targetPosition;
        // Checks for the exit each frame after the ball has moved.
        OnUpdate();
    }

    void GetMovement()
    {
        // Only the first held control counts, so array order sets priority when several are
        // pressed.
        if (controls[0].dragging) targetPosition.y -= playerSpeed * Time.deltaTime;
        else if (controls[1].dragging) targetPosition.y += playerSpeed * Time.deltaTime;
        else if (controls[2].dragging) targetPosition.z += playerSpeed * Time.deltaTime;
        else if (controls[3].dragging) targetPosition.z -= playerSpeed * Time.deltaTime;
    }

    void RayCast()
    {
        // Casts four rays along the ball's own axes, storing the hits under these names for Update
        // to test.
        Physics.Raycast(ball.transform.position, ball.transform.TransformDirection(Vector3.left), out hitUp, Mathf.Infinity);
        Physics.Raycast(ball.transform.position, ball.transform.TransformDirection(Vector3.right), out hitDown, Mathf.Infinity);
        Physics.Raycast(ball.transform.position, ball.transform.TransformDirection(Vector3.up), out hitLeft, Mathf.Infinity);
        Physics.Raycast(ball.transform.position, ball.transform.TransformDirection(Vector3.down), out hitRight, Mathf.Infinity);
    }

    internal override void Open()
    {
        base.Open();

        doUpdate = true;
    }

    internal override void Close()
    {
        base.Close();

        doUpdate = false;
    }

    public override void SkipPuzzle()
    {
        base.SkipPuzzle();
        
        // Once complete, Update returns early, so the ball stays where it is placed here.
        OnComplete();
        ball.transform.localPosition = exitPosition;
    }
}
