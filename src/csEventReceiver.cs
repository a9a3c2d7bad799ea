using UnityEngine;
using System.Collections.Generic;

//버튼 클릭 후 팝업 등에서 처리할 이벤트 객체
public class csEventReceiver : MonoBehaviour
{
	// 서브 클래스에서 csEventReceiver를 상속받은 후 메소드를 재정의 함
	public virtual void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
	{
	}
}
