using UnityEngine;
using System.Collections.Generic;


public class AStarLogicManager : MonoBehaviour
{
    static AStarLogicManager _instance = null;

	public AStarLogicManager(){
	}

    void Awake()
    {
        // Keeps the manager's object across scene loads so the cached _instance stays valid.
        DontDestroyOnLoad(transform.gameObject);
    }

    /// <summary>
    /// Creates the host GameObject on the first call and reuses it afterwards. CustomInit runs
    /// once, right after creation.
    /// </summary>
    public static AStarLogicManager GetInstance()
    {
        if (_instance == null)
        {
            GameObject obj = new GameObject("AStarLogicManager");
            obj.AddComponent<AStarLogicManager>();
            _instance = obj.GetComponent<AStarLogicManager>();
            _instance.CustomInit();
        }
        return _instance;
    }

    public void CustomInit()
    {
    }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public static List<GameObject> GetAStarLogicPositoin(List<GameObject> _container)
    {
        return null;
    }
}
