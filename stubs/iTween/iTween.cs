// Stands in for iTween: MoveTo adds this component, which moves the transform in a straight line to its target over the
// tween's time (or distance / speed), then sends "oncomplete" to "oncompletetarget" (or the moved object). Hash keys are
// read without regard to case; easing is not applied.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeOutSine }

	Vector3 mFrom, mTo;
	float mTime, mElapsed;
	Hashtable mArgs;

	public static Hashtable Hash(params object[] args)
	{
		var h = new Hashtable(System.StringComparer.OrdinalIgnoreCase);
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		args = new Hashtable(args, System.StringComparer.OrdinalIgnoreCase);
		Vector3 from = target.transform.position;
		Vector3 to = args.Contains("position") ? (Vector3)args["position"] : from;
		if (args.Contains("x")) to.x = System.Convert.ToSingle(args["x"]);
		if (args.Contains("y")) to.y = System.Convert.ToSingle(args["y"]);
		if (args.Contains("z")) to.z = System.Convert.ToSingle(args["z"]);
		float time = args.Contains("speed") ? Vector3.Distance(from, to) / System.Convert.ToSingle(args["speed"])
			: args.Contains("time") ? System.Convert.ToSingle(args["time"]) : 1f;
		iTween t = target.AddComponent<iTween>();
		t.mFrom = from;
		t.mTo = to;
		t.mTime = time;
		t.mArgs = args;
	}

	void Update()
	{
		mElapsed += Time.deltaTime;
		if (mElapsed < mTime)
		{
			transform.position = Vector3.Lerp(mFrom, mTo, mElapsed / mTime);
			return;
		}
		transform.position = mTo;
		Destroy(this);
		if (mArgs.Contains("oncomplete"))
		{
			GameObject target = mArgs["oncompletetarget"] as GameObject ?? gameObject;
			target.SendMessage((string)mArgs["oncomplete"]);
		}
	}
}
