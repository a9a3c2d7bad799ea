using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 쓰레드에서 UI작용을 가능하게 해주는 클래스 입니다.
/// 
/// 사용법
/// 예) 쓰레드안에서 UIEditBox.text = "data" 문장을 수행하면 작동하지 않고 exception이 발생합니다.
/// 이 문장을 UIEditBox.text = "data" 문장을 수행 하려면
/// 
/// SceneLoom.GetInstance().Loom.QueueOnMainThread(() = >
/// {
///		UIEditBox.text = "data";
/// }
/// </summary>
public class SceneLoom : MonoBehaviour
{

	public interface ILoom
	{
		void QueueOnMainThread(Action action);
	}
    
	public static SceneLoom _instance = null;

	LoomDispatcher _loom;
	NullLoom _nullLoom = new NullLoom();

	/// <summary>
	/// Before CustomInit has run, this returns NullLoom, which silently drops queued actions.
	/// </summary>
	public ILoom Loom {
		get {
			if (_loom != null)
				return _loom;
			return _nullLoom;
		}
	}

	/// <summary>
	/// Creates a persistent "MainThreadManager" object on first call; that creation is Unity API
	/// work and belongs on the main thread.
	/// </summary>
	public static SceneLoom GetInstance()
	{
		if(_instance == null)
		{
			GameObject go = new GameObject("MainThreadManager");
			go.AddComponent<SceneLoom>();

			SceneLoom manager = go.GetComponent<SceneLoom>();
			manager.CustomInit();

			_instance = manager;
		}
		return _instance;
	}

	public void CustomInit()
	{
		_loom = new LoomDispatcher();
	}

	// Update is called once per frame
	void Update()
	{
		if(Application.isPlaying == true)
		{
			_loom.Update();
		}
	}

    // 장면이 전환 되어도 소멸되지 않는다.
    void Awake()
    {
        DontDestroyOnLoad(transform.gameObject);
    }

	class NullLoom : ILoom
	{
		public NullLoom()
		{
		}

		public void QueueOnMainThread(Action action)
		{
		}
	}

	class LoomDispatcher : ILoom
	{
		readonly List<Action> actions = new List<Action>();

		public LoomDispatcher()
		{
		}

		/// <summary>
		/// May be called from any thread; the lock guards the shared list.
		/// </summary>
		public void QueueOnMainThread(Action action)
		{
			lock (actions)
			{
				actions.Add(action);
			}
		}

		public void Update()
		{

			Action[] actionsToRun;

			// Copy and clear under the lock, then run outside it, so an action can queue more work
			// without blocking; that work runs next frame.
			lock (actions)
			{
				actionsToRun = actions.ToArray();
				actions.Clear();
			}
			foreach (var a in actionsToRun)
			{
				a();
			}
		}
	}
}
