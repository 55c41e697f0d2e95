/*
 * Runs a puzzle where each Connection draws a line between two squares. After every update, each
 * connection is re-flagged as crossed or not, according to whether its segment intersects another
 * connection that shares no square with it, and then redrawn. The puzzle completes once it has
 * been opened, no square reports dragging and no connection is crossed. One second later the code
 * appears: the lines and squares are hidden and the code text starts blinking.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class BlackPhoneView : Puzzle
{
    public Connection[] connections;
    public Square[] squares;
    public Blinkable code;
    public Text codeText;

    internal override void Init()
    {
        base.Init();
        foreach (Square square in squares)
        {
            square.main = this;
        }
        foreach (Connection connection in connections)
        {
            connection.Init();
        }
    }

    internal override void OnUpdate(IPuzzlePart puzzlePart = null)
    {
        base.OnUpdate(puzzlePart);
        UpdateConnections();
        // Completion is tested only after the crossing flags above are refreshed, so a drop that
        // leaves any line crossed does not complete. The isComplete check stops the completion
        // from running twice.
        if (wasOpened == false || isComplete || squares.Any(sq => sq.dragging) || connections.Any(cn => cn.crossed))
        {
            return;
        }
        // OnComplete runs at once, while the code appears only after a one-second delay.
        Invoke("ShowCode", 1);
        OnComplete();
    }
    
    private void UpdateConnections()
    {
        for (int a = 0; a < connections.Length; a++)
        {
            // Every flag is cleared first, because the pair loop below can only set flags to true,
            // never back to false.
            connections[a].SetState(false);
            connections[a].UpdatePoints();
        }
        for (int a = 0; a < connections.Length; a++)
        {
            for (int b = 0; b < connections.Length; b++)
            {
                if (b != a)
                {
                    bool state;
                    // Two lines that share an end square meet at that square, so they are excluded
                    // rather than reported as crossing.
                    if (connections[a].object1 == connections[b].object1 || connections[a].object1 == connections[b].object2 || connections[a].object2 == connections[b].object1 || connections[a].object2 == connections[b].object2)
                    {
                        state = false;
                    }
                    else
                    {
                        // Each pair is visited in both orders, so n connections give n*(n-1)
                        // tests; for example, 5 connections give 20 tests.
                        state = Utils.FasterLineSegmentIntersection(connections[a].points[0], connections[a].points[1], connections[b].points[0], connections[b].points[1]);
                    }
                    if (state)
                    {
                        connections[a].SetState(true);
                        connections[b].SetState(true);
                    }
                }
            }
        }
        for (int c = 0; c < connections.Length; c++)
        {
            // Drawing waits until every flag is final, so each line picks its crossed or normal
            // material once per update.
            connections[c].Render();
        }
    }

    void ShowCode()
    {
        foreach (Connection con in connections)
        {
            con.gameObject.SetActive(false);
        }
        foreach (Square sq in squares)
        {
            sq.gameObject.SetActive(false);
        }
        codeText.text = Language.GetText("chapter04SecurityCode");
        code.Activate(0.5f, false, 0.3f, ColourSequence.c100K);
    }

    public override void SkipPuzzle()
    {
        base.SkipPuzzle();
        // Skipping completes the puzzle and shows the code immediately, without the one-second
        // delay used in OnUpdate.
        OnComplete();
        ShowCode();
    }

    internal override void Close()
    {
        base.Close();
        code.Stop();
        code.gameObject.SetActive(false);
    }

    internal override void Open()
    {
        base.Open();
        // Close hides the code object, so reopening a completed puzzle has to re-activate it.
        if (isComplete)
        {
            code.gameObject.SetActive(true);
        }
    }
}
