/*
 * Picks a value from 1 to 4 into c that differs from the previous pick kept in b. RandomNum does
 * this in one call; CompareNumber followed by GetNumber does it in two.
 */
using UnityEngine;

public class RandomNumber : MonoBehaviour {
	public int a, b, c;
	public void RandomNum() {
		a = Random.Range (1, 5);
		while (a == b) 
		MakeNumber ();
		if (a != b)
			c = a;
		b = c;
	}
	public void MakeNumber()
	{
		a = Random.Range (1, 5);
    }
	public void CompareNumber()
	{
		while (a == b)
			MakeNumber ();
		if (a != b)
			c = a;
	}
	public void GetNumber()
	{
		b = c;
	}
}
