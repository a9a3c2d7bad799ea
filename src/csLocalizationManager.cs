using UnityEngine;

public class csLocalizationManager : MonoBehaviour
{
    public static csLocalizationManager _instance = null;

    private csLocalizationManager()
    {
    }

    void Awake()
    {
        Instantiate(Resources.Load("Texts/KO"));
    }

    /// <summary>
    /// Awake runs inside AddComponent, so the Texts/KO resource is instantiated before GetInstance
    /// first returns.
    /// </summary>
    public static csLocalizationManager GetInstance()
    {
        if (_instance == null)
        {
            _instance = new GameObject("csLocalizationManager").AddComponent<csLocalizationManager>();
        }
        return _instance;
    }

    public string GetCurrentKorean(string _key)
    {
        return Localization.Get(_key);
    }
}
