using UnityEngine;

public class csLocalizationManager : MonoBehaviour
{
    public static csLocalizationManager _instance = null;

    private csLocalizationManager()
    {
        Instantiate(Resources.Load("Texts/KO"));
    }

    public static csLocalizationManager GetInstance()
    {
        if (_instance == null)
        {
            _instance = new csLocalizationManager();
        }
        return _instance;
    }

    public string GetCurrentKorean(string _key)
    {
        return Localization.Get(_key);
    }
}
