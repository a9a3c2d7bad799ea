using UnityEngine;

/// <summary>
/// deadTime 초 후 오브젝트를 지운다. 생성 후 넣은 deadTime도 쓰이도록 Start에서 읽는다.
/// </summary>
public class FTCT02_DeadTime : MonoBehaviour
{
	public float deadTime = 0;

	void Start()
	{
		Destroy(gameObject, deadTime);
	}
}
