/*
 * Holds inset settings for one sprite of the UIAtlas on this object; Apply and Reset call DoTrim
 * with direction 1 and -1 and return its result.
 */
using UnityEngine;

[RequireComponent(typeof(UIAtlas))]
public class TrimAtlas : MonoBehaviour {


	private UIAtlas atlas ;
	public string spriteToChange;
	public int topInset = 1;
	public int bottomInset = 1;
	public int leftInset = 1;
	public int rightInset = 1;

	public bool Apply()
	{	
		return DoTrim(1);
	}

	public bool Reset()
	{
		return DoTrim(-1);
	}

	bool DoTrim(int direction)
	{

		return true;
	}
}
