/*
 * Destroys mParentObj when it is assigned, otherwise this component's own game object.
 */
using UnityEngine;

public class csAnimationDestroy : MonoBehaviour
{
	public GameObject mParentObj = null;
	
	public void DestoryGameObject()
	{
		if(mParentObj!=null){
			Destroy(mParentObj);
		}else{
			Destroy(gameObject);
		}
	}
}
