/*
 * Sliding-gear puzzle in which fields hold gears and one field, freeField, is empty. Clicking a
 * field connected to the empty one swaps their gear numbers, tweens that gear object into the
 * empty slot, and makes the clicked field the new empty one. Each move checks whether every field
 * holds the gear matching its id, and that completes the puzzle.
 */
using UnityEngine;
using System;
using System.Linq;


[Serializable]
public class ColorField : MonoBehaviour, IPuzzlePart
{
    public int gear;
    public int id;
    public int[] Connections;
    internal Puzzle main;

    /// <summary>
    /// Ignores clicks over UI. main is set by ColorPuzzleView.Init, which must run before any
    /// click.
    /// </summary>
    void OnMouseDown()
    {
        if (Level.instance.IsPointerOverUIObject())
        {
            return;
        }
        else
        {
            main.OnUpdate(this);
        }
    }

    public void SetGear(int gr)
    {
        gear = gr;
    }
}

public class ColorPuzzleView : Puzzle
{

    public ColorField[] fields;
    public GameObject[] gears;
    Vector3[] positions = new Vector3[6];
    public int freeField = 5;

    internal override void Init()
    {
        base.Init();

        for (int i = 0; i < fields.Length; i++)
        {
            positions[i] = fields[i].transform.localPosition;
            fields[i].main = this;
        }
    }
    
	internal override void OnUpdate(IPuzzlePart puzzlePart = null)
	{
		base.OnUpdate(puzzlePart);

        if (puzzlePart == null)
            return;

        var activeField = (ColorField) puzzlePart;

		// Example: freeField is 5, and field 4 holds gear 2 with 5 in Connections. Field 4 takes
		// field 5's gear, field 5 takes gear 2, gears[2] moves to positions[5], and freeField
		// becomes 4.
		if(activeField.id == freeField || !activeField.Connections.Contains(freeField))
			return;

        Sounds.instance.Play("ClickDistinct", 0.5f);
        
        var field = activeField.id;
        var gear = activeField.gear;
        fields[field].SetGear(fields[freeField].gear);
        fields[freeField].SetGear(gear);

        MoveGear(gear, freeField);

        freeField = field;
    }

    void MoveGear(int gear, int field)
    {
        LeanTween.moveLocal(gears[gear], positions[field], 0.4f);

        CheckPuzzle();
    }

    void CheckPuzzle()
    {
        if (isComplete)
        {
            return;
        }

        if (fields.Any((ColorField f) => f.gear != f.id))
        {
            return;
        }

        OnComplete();
    }

    public override void SkipPuzzle()
    {
        base.SkipPuzzle();
        foreach (var item in fields)
        {
            item.SetGear(item.id);
            MoveGear(item.gear, item.id);
        }
    }
}
