/*
 * At startup, fetches the in-app manager instance, stores "kr" as the player's language and loads
 * SceneIntro.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class csIntroLanguage : MonoBehaviour {

	void Start () {

        csSolrofenInAppManager _inApp = csSolrofenInAppManager.GetInstance();
        csPlayerSecure.GetInstance().SetString("CURRENT_PLAYER_LANGUAGE", "kr");

		SceneManager.LoadScene("SceneIntro");
	}
}
