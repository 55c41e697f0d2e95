/*
 * The door keypad (Level10 view 9). Each key gets its digit from its place in numbers; a pressed
 * key springs back up. Once as many digits as the code has are typed, the right code completes the
 * puzzle and a wrong one clears the entry. The code is the one the black phone shows
 * ("chapter04SecurityCode"), digits only, set on the view as the scene would.
 */
using UnityEngine;

public class KeypadView : Puzzle
{
	[Space(10)][Header("Keypad Settings")][Space(10)]
	public KeypadNumber[] numbers;
	public string code;
	private string entered = string.Empty;

	internal override void Init()
	{
		base.Init();
		for (var i = 0; i < numbers.Length; i++)
		{
			numbers[i].main = this;
			numbers[i].number = i;
		}
	}

	internal override void OnUpdate(IPuzzlePart puzzlePart = null)
	{
		base.OnUpdate(puzzlePart);
		var key = (KeypadNumber)puzzlePart;
		key.Press(false, 0.2f);
		if (isComplete)
		{
			return;
		}
		entered += key.number;
		if (entered.Length < code.Length)
		{
			return;
		}
		if (entered == code)
		{
			OnComplete();
		}
		entered = string.Empty;
	}

	public override void SkipPuzzle()
	{
		base.SkipPuzzle();
		if (!isComplete)
		{
			OnComplete();
		}
	}
}
