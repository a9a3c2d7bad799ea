using UnityEngine;

/// <summary>
/// Has no members, so attaching it adds nothing beyond MonoBehaviour.
/// </summary>
public class csSolrofenSqlManager : MonoBehaviour {

}
