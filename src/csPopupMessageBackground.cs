/*
 * Forwards StartAnimationDone to the linked csPopupMessage, restarting the typing of its current
 * message.
 */
using UnityEngine;

public class csPopupMessageBackground : MonoBehaviour
{
	public csPopupMessage mMessageController;
	
	private void Start()
	{	
	}

	private void Update()
	{
	}
	
	public void StartAnimationDone()
	{
		this.mMessageController.StartAnimationDone();
	}
}
