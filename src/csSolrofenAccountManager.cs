/*
 * Keeps one persistent account object that logs the player in through Google Play Games or
 * Facebook, and loads saved user data. GetInstance creates the object on first use and starts GPGS
 * and SceneLoom. TryToLogin stores the caller's delegate in mLoginCallBack, and each later result
 * path reports to it with a dictionary holding a "RESULT" key. Tokens, user ids and the login type
 * are stored in csPlayerSecure under CURRENT_PLAYER_UNIQUE_* keys. TryToLogout reads those keys
 * back to pick which SDK to sign out of, then clears them. Failure callbacks and
 * ParseLoginCallBack queue their work on the main thread through SceneLoom's Loom.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;
using System.Collections.Generic;

public class csSolrofenAccountManager : MonoBehaviour
{
    /// <summary>
    /// Set only inside GetInstance; Awake does not assign it, so an instance placed in a scene by
    /// hand is not what GetInstance returns.
    /// </summary>
    public static csSolrofenAccountManager _instance = null;


    void Awake()
    {
        // Keeps the object alive across scene loads, so mLoginCallBack and the instance survive
        // while login results arrive.
        DontDestroyOnLoad(this.transform.gameObject);
    }


    static public csSolrofenAccountManager GetInstance()
    {

        // Creates the object lazily on the first call, and later calls return the same instance.
        // CustomInit runs only on this creation path.
        if (_instance == null)
        {
            GameObject t_object = new GameObject("SolrofenAccountManager");
            t_object.AddComponent<csSolrofenAccountManager>(); ;
            _instance = t_object.GetComponent<csSolrofenAccountManager>();
            _instance.CustomInit();
        }

        return _instance;

    }

    /// <summary>
    /// Init .
    /// </summary>
    public void CustomInit()
    {
        Debug.Log(this.name + " CustomInit");
        // GPGS initialization is started here so it runs before any TryToLogin call. SceneLoom is
        // created now so its Loom exists before the login callbacks queue actions on it.
        GPGSMng.GetInstance().InitializeGPGS();
        SceneLoom.GetInstance();
    }
    /// <summary>
    /// 유저의 거시기 데이터를 로드함. 
    /// </summary>
    /// <param name="_data"></param>
    public void LoadData(string _data)
    {

        // Data is handled only while an object named "Intro" exists in the scene; otherwise the
        // call does nothing.
        GameObject obj = GameObject.Find("Intro");
        if (obj != null)
        {
            // An empty string means there is nothing saved and is only logged. The literal "NULL"
            // marks a failed load. Any other value is passed to LoadDataSort.
            if (_data == string.Empty)
            {
                Debug.Log("불러올 데이터 없어서 초기화");
            }
            else if (_data == "NULL")
            {
                Debug.Log("데이터 로드실패");
            }
            else
            {
                Debug.Log("다불러와서 데이터 저장");

                //저장
                csDataSaveLoadController.GetInstance().LoadDataSort(_data);

            }

        }
    }




    public enum LoginType
    {

        LoginType_GOOGLE,
        LoginType_FACEBOOK,
    }

    //==========================================================
    //==========================================================
    //==========================================================
    //==========================================================
    //==========================================================
    // 계정 변경 이전의 함수들 
    //==========================================================
    //==========================================================
    //==========================================================
    //==========================================================
    //==========================================================
    //==========================================================

    public SolrofenMethodDelegate mLoginCallBack;

    public void ParseLogin(string _uid, string _token, string _type = "GOOGLE", SolrofenMethodDelegate _delegate = null)
    {


    }

    public void CheckUserSession(SolrofenMethodDelegate _delegate = null)
    {


    }

    /// <summary>
    /// Whatever _callBack is passed replaces the previous mLoginCallBack. A Google user who is
    /// already authenticated gets SUCCESS at once, without authenticating again. The Facebook
    /// result arrives later in FacebookLoginResult.
    /// </summary>
    public void TryToLogin(LoginType _loginType, SolrofenMethodDelegate _callBack)
    {

        Debug.Log("TryToLogin : " + _loginType);

        mLoginCallBack = _callBack;

        if (_loginType == LoginType.LoginType_GOOGLE)
        {
            if (!Social.localUser.authenticated)
            {
                Debug.Log("LoginGPGS");
                Social.localUser.Authenticate(GoogleLoginCallback);
            }
            else
            {
                Debug.Log("Social.localUser.authenticated");
                Dictionary<string, string> t_dic = new Dictionary<string, string>();
                t_dic["RESULT"] = "SUCCESS";
                mLoginCallBack(t_dic);
            }
        }
        else if (_loginType == LoginType.LoginType_FACEBOOK)
        {

            // The email permission is requested because FacebookLoginResult then queries
            // /me?fields=email.
            Facebook.Unity.FB.LogInWithReadPermissions(new List<string>() { "public_profile", "email", "user_friends" }, FacebookLoginResult);


        }

    }
    public void AchieveMentGooglePlay(string _key)
    {

    }
    /// <summary>
    /// Handles the result of Social.localUser.Authenticate. On success it reports right away; on
    /// failure the report is queued on the main thread.
    /// </summary>
    public void GoogleLoginCallback(bool _isLogin)
    {
        if (_isLogin == true)
        {
            Debug.Log("GoogleLoginCallback");

            csDataReadWriteManager.GetInstance().CheckRepeaterGooglePID();

            Dictionary<string, string> t_data = new Dictionary<string, string>();
            t_data["RESULT"] = "SUCCESS";
            mLoginCallBack(t_data);

        }
        else
        {

            Debug.Log("로그인 실패 ");
            // The FAIL report is wrapped in an action and queued so that mLoginCallBack runs on
            // Unity's main thread.
            System.Action action = delegate ()
               {
                   Dictionary<string, string> t_data = new Dictionary<string, string>();
                   t_data["RESULT"] = "FAIL";
                   mLoginCallBack(t_data);
               };
            SceneLoom.GetInstance().Loom.QueueOnMainThread(action);

        }

    }
    /// <summary>
    /// _token is only logged. The stored token and uid come from GPGSMng, and the login type is
    /// recorded as "GOOGLE", which TryToLogout later reads.
    /// </summary>
    public void GetTokenGoogle(string _token)
    {
        Debug.Log("GetTokenGoogle : " + _token);

        string userEmail = GPGSMng.GetInstance().GetUserEmail();

        string token = GPGSMng.GetInstance().GetLoginToken();
        // Logs only whether a token exists, never its value.
        Debug.Log("Google TOKEN : " + (string.IsNullOrEmpty(token) ? "(none)" : "(received)"));
        Debug.Log("Google userEmail : " + userEmail);

        //데이터 보안 해시 
        csPlayerSecure.GetInstance().SetString("CURRENT_PLAYER_UNIQUE_TOKEN", token);
        csPlayerSecure.GetInstance().SetString("CURRENT_PLAYER_UNIQUE_UID", userEmail);
        csPlayerSecure.GetInstance().SetString("CURRENT_PLAYER_UNIQUE_LOGIN_TYPE", "GOOGLE");


        csDataReadWriteManager.GetInstance().CheckRepeaterGooglePID();


        Dictionary<string, string> t_data = new Dictionary<string, string>();
        t_data["RESULT"] = "SUCCESS";
        mLoginCallBack(t_data);

    }
    //////페이스북 관련 
    protected void FacebookLoginResult(Facebook.Unity.IResult result)
    {

        // A non-empty RawResult counts as success. Otherwise FAIL is reported only when the result
        // has an Error or was Cancelled.
        if (!string.IsNullOrEmpty(result.RawResult))
        {

            Debug.Log(" FaceBook Login Done : " + result.ToString());
            Debug.Log("AccessToken.CurrentAccessToken  : " + (string.IsNullOrEmpty(Facebook.Unity.AccessToken.CurrentAccessToken.TokenString) ? "(none)" : "(received)"));


            // If the Graph request fails, it logs and returns without calling mLoginCallBack.
            Facebook.Unity.FB.API("/me?fields=email", Facebook.Unity.HttpMethod.GET, (graphResult) =>
            {
                if (!string.IsNullOrEmpty(graphResult.Error))
                {
                    Debug.Log("could not get email address");
                    return;
                }
                // The "as string" cast gives null when the email value is not a string.
                var email = graphResult.ResultDictionary["email"] as string;
                string token = Facebook.Unity.AccessToken.CurrentAccessToken.TokenString;

                //데이터 보안 해시 
                csPlayerSecure.GetInstance().SetString("CURRENT_PLAYER_UNIQUE_TOKEN", token);
                csPlayerSecure.GetInstance().SetString("CURRENT_PLAYER_UNIQUE_UID", email);
                csPlayerSecure.GetInstance().SetString("CURRENT_PLAYER_UNIQUE_LOGIN_TYPE", "FACEBOOK");

                // The email and token just stored are passed to ParseLogin, with
                // ParseLoginCallBack as its delegate.
                ParseLogin(email, token, "FACEBOOK", ParseLoginCallBack);

            });


        }
        else
        {
            // If the player cancels the login, result.Cancelled should
            // be true (and result.Error should be null)
            if (result == null || !string.IsNullOrEmpty(result.Error) || result.Cancelled)
            {
                System.Action action = delegate ()
               {

                   Dictionary<string, string> t_dic = new Dictionary<string, string>();
                   t_dic["RESULT"] = "FAIL";
                   mLoginCallBack(t_dic);

               };

                SceneLoom.GetInstance().Loom.QueueOnMainThread(action);
            }

        }
    }
    /// <summary>
    /// The stored login type chooses the SDK to sign out of. The cast assumes Google Play Games is
    /// the active Social platform. All four keys, PID included, are then cleared whatever the type,
    /// and _callBack receives null.
    /// </summary>
    public void TryToLogout(SolrofenMethodDelegate _callBack)
    {
        string t_LoginType = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_UNIQUE_LOGIN_TYPE");
        Debug.Log("LoginType====" + t_LoginType);
        if (t_LoginType == "GOOGLE")
        {
            if (Social.localUser.authenticated == true)
            {
                ((GooglePlayGames.PlayGamesPlatform)Social.Active).SignOut();
            }
        }
        else if (t_LoginType == "FACEBOOK")
        {
            Facebook.Unity.FB.LogOut();
        }

        Debug.Log("TryToLogout---로그아웃 함수");

        csPlayerSecure.GetInstance().SetString("CURRENT_PLAYER_UNIQUE_PID", string.Empty);
        csPlayerSecure.GetInstance().SetString("CURRENT_PLAYER_UNIQUE_UID", string.Empty);
        csPlayerSecure.GetInstance().SetString("CURRENT_PLAYER_UNIQUE_LOGIN_TYPE", string.Empty);
        csPlayerSecure.GetInstance().SetString("CURRENT_PLAYER_UNIQUE_TOKEN", string.Empty);

        _callBack(null);

    }

    /// <summary>
    /// REGIST_DONE, REFRESH_TOKEN and LOGIN_DONE pass through unchanged; CANCEL and any other value
    /// become FAIL. For example, "ERROR" becomes FAIL. A missing "RESULT" key throws
    /// KeyNotFoundException from the indexer.
    /// </summary>
    public void ParseLoginCallBack(Dictionary<string, string> _result)
    {

        Dictionary<string, string> dataContainer = new Dictionary<string, string>();
        string result = _result["RESULT"];
        if (result == "REGIST_DONE")
        {

            dataContainer["RESULT"] = "REGIST_DONE";

        }
        else if (result == "REFRESH_TOKEN")
        {

            dataContainer["RESULT"] = "REFRESH_TOKEN";

        }
        else if (result == "LOGIN_DONE")
        {
            dataContainer["RESULT"] = "LOGIN_DONE";
        }
        else if (result == "CANCEL")
        {
            dataContainer["RESULT"] = "FAIL";
        }
        else
        {
            dataContainer["RESULT"] = "FAIL";
        }

        System.Action action = delegate ()
        {

            // The PID is read when the queued action runs on the main thread, and is used only for
            // logging.
            string userPid = GetUserPid();
            Debug.Log("ParseLoginCallBack : " + result + "   UserPID->" + userPid);
            mLoginCallBack(dataContainer);


        };
        SceneLoom.GetInstance().Loom.QueueOnMainThread(action);

    }

    /// <summary>
    /// Login counts as done only while a non-empty PID is stored. TryToLogout sets it to empty. The
    /// login paths in this class write the token, uid and type, but not the PID.
    /// </summary>
    public bool IsUserLoginDone()
    {

        string userPid = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_UNIQUE_PID");
        if (userPid == string.Empty)
        {
            return false;
        }

        return true;
    }
    public string GetUserPid()
    {

        string userPid = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_UNIQUE_PID");
        Debug.Log("GetUserPid :(" + userPid + ")");

        return userPid;
    }
    /// <summary>
    /// Returns the token stored by GetTokenGoogle or by the Facebook email lookup.
    /// </summary>
    public string GetUserLoginToken()
    {

        string userToken = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_UNIQUE_TOKEN");
        return userToken;

    }


}
