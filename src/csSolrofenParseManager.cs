using UnityEngine;


/// <summary>
/// This component declares no members, so adding it gives no behaviour.
/// </summary>
public class csSolrofenParseManager : MonoBehaviour {

}
