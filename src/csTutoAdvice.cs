/*
 * Only holds a reference to a tutorial button listener.
 */
using UnityEngine;

public class csTutoAdvice : MonoBehaviour 
{
	public csDefaultButtonListener mButton = null;
}
