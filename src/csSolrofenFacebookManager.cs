/*
 * Wraps Facebook SDK calls: initialization, login with read permissions, logout, token refresh,
 * link sharing, token logging and an email lookup. GetInstance builds the instance with new, and
 * the constructor runs FB.Init at that moment. Login, refresh and share results all go to
 * HandleResult, which only logs them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SimpleJSON;
using Facebook.Unity;

public class csSolrofenFacebookManager : MonoBehaviour
{
    public csSolrofenFacebookManager()
    {

        InitFacebook();

    }

    public static csSolrofenFacebookManager _instance = null;

    static public csSolrofenFacebookManager GetInstance()
    {
        // The cast to object compares the plain reference, which bypasses UnityEngine.Object's
        // overloaded == that treats destroyed objects as null.
        if ((object)_instance == null)
        {
            _instance = new csSolrofenFacebookManager();
        }
        return _instance;
    }

    void Update()
    {
    }
    //----------------------------------------------------
    //페이스북 로그인 하는 부분 
    //----------------------------------------------------
    public void InitFacebook()
    {
        // Both init callbacks, OnInitComplete and OnHideUnity, have empty bodies.
        FB.Init(OnInitComplete, OnHideUnity);

    }

    public void LoginFacebook()
    {
        Debug.Log("LoginFacebook");
        // Asks for the same permissions as the account manager's Facebook login.
        FB.LogInWithReadPermissions(new List<string>() { "public_profile", "email", "user_friends" }, HandleResult);

    }

    public void LogoutFacebook()
    {
        FB.LogOut();
    }

    public void RefreshFacebookToken()
    {
        FB.Mobile.RefreshCurrentAccessToken(HandleResult);
    }

    //응답을 받았을때 처리하는 함수 
    protected void HandleResult(IResult result)
    {
        if (result == null)
        {
            return;
        }

        if (!string.IsNullOrEmpty(result.Error))
        {

        }
        else if (result.Cancelled)
        {


        }
        else if (!string.IsNullOrEmpty(result.RawResult))
        {
            Debug.Log(" FaceBook Login Done : " + result.ToString());
            Debug.Log("AccessToken.CurrentAccessToken  : " + Facebook.Unity.AccessToken.CurrentAccessToken.ToString());

        }

    }
    private void OnInitComplete()
    {

    }

    private void OnHideUnity(bool isGameShown)
    {
    }


    public void ShareTest()
    {

        FB.ShareLink(new Uri("http://www.naver.com"),
         "테스트 입니다.", "나는 테스트를 좋아하지",
         new Uri("http://cfile275.uf.daum.net/image/231F5C4356AB2FEB180458"),
         HandleResult);

    }
    private void OnApplicationPause(bool pauseStatus)
    {
    }
    /// <summary>
    /// Reads CurrentAccessToken with no null check, so it needs a token from a completed login.
    /// </summary>
    public void GetFackBookToken()
    {
        Debug.Log("===========GetFackBookToken===========");

        Debug.Log("AccessToken.CurrentAccessToken  : " + Facebook.Unity.AccessToken.CurrentAccessToken.ToString());
        Debug.Log("TokenString : " + Facebook.Unity.AccessToken.CurrentAccessToken.TokenString.ToString());
        Debug.Log("ExpirationTime : " + Facebook.Unity.AccessToken.CurrentAccessToken.ExpirationTime.ToString());
        Debug.Log("Permissions : " + Facebook.Unity.AccessToken.CurrentAccessToken.Permissions.ToString());
        Debug.Log("UserId : " + Facebook.Unity.AccessToken.CurrentAccessToken.UserId.ToString());
        Debug.Log("LastRefresh : " + Facebook.Unity.AccessToken.CurrentAccessToken.LastRefresh.ToString());
    }

    /// <summary>
    /// Queries the Graph API for the email and only logs it. On error it logs a message and
    /// returns.
    /// </summary>
    public void LoadFacebookEmail()
    {
        Facebook.Unity.FB.API("/me?fields=email", Facebook.Unity.HttpMethod.GET, (graphResult) =>
        {
            if (!string.IsNullOrEmpty(graphResult.Error))
            {
                Debug.Log("could not get email address");
                return;
            }
            var email = graphResult.ResultDictionary["email"] as string;
            Debug.Log(email);
        });
    }
}
