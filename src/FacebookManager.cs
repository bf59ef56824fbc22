/*
 * Builds a score-dependent feed post and publishes it to Facebook through the SDK's FB calls. Post
 * stores an FBParam in m_param and starts a chain of callbacks. The chain logs in if needed asking
 * for the "email" permission, checks that permission through the Graph API, and only then calls
 * FB.Feed with the stored fields. Because the chain is asynchronous, a second Post before the feed
 * call replaces what will be published.
 */
using System;
using UnityEngine;

public class FBParam
{
    #region Private
    string m_userId = string.Empty;
    string m_link = string.Empty;
    string m_linkName = string.Empty;
    string m_linkCaption = string.Empty;
    string m_linkDescription = string.Empty;
    string m_picUrl = string.Empty;
    string m_mediaSource = string.Empty;
    string m_actionName = string.Empty;
    string m_actionLink = string.Empty;
    string m_reference = string.Empty;
    #endregion

    /// <summary>
    /// The caption is chosen by score band: below 30, below 60, below 300, and 300 or more. For
    /// example, a score of 45 gets the second message. scoreText only fills the {0} slot of the
    /// link name.
    /// </summary>
    public FBParam(string scoreText, float score)
    {
        const float LOW = 30.0f;
        const float MED = 60.0f;
        const float HIGH = 300.0f;

        string message = string.Empty;
        if (score < LOW)
        {
            message = "Hamsterrible!";
        }
        else if(score < MED)
        {
            message = "My score is hamazing!";
        }
        else if (score < HIGH)
        {
            message = "I am hamsterrific!";
        }
        else
        {
            message = "Get hamstered!";
        }


        m_userId = string.Empty;
        m_link = "http://www.game-studio.example/scurryhurry";
        // The readonly field initializers below run before this constructor body, so linkNameFmt
        // and the other strings are already set here.
        m_linkName = string.Format(linkNameFmt, scoreText);
        m_linkCaption = message;
        m_linkDescription = linkDescription;
        m_picUrl = linkPicUrl;
        m_mediaSource = string.Empty;
        m_actionName = string.Empty;
        m_actionLink = string.Empty;
        m_reference = string.Empty;
    }


    readonly string linkNameFmt = "I survived for {0} in Scurry Hurry!";
    readonly string linkDescription = "Check out Scurry Hurry and see how long you can keep the wheels spinning!";
    readonly string linkPicUrl = "http://game-studio.example/scurryhurry/facebook.png";

    public string UserId
    {
        get
        {
            return m_userId;
        }
    }

    public string Link
    {
        get
        {
            return m_link;
        }
    }

    public string LinkName
    {
        get
        {
            return m_linkName;
        }
    }

    public string LinkCaption
    {
        get
        {
            return m_linkCaption;
        }
    }

    public string LinkDescription
    {
        get
        {
            return m_linkDescription;
        }
    }

    public string PicUrl
    {
        get
        {
            return m_picUrl;
        }
    }

    public string MediaSource
    {
        get
        {
            return m_mediaSource;
        }
    }

    public string ActionName
    {
        get
        {
            return m_actionName;
        }
    }

    public string ActionLink
    {
        get
        {
            return m_actionLink;
        }
    }

    public string Reference
    {
        get
        {
            return m_reference;
        }
    }
}

public class FacebookManager : Manager
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so Instance is null before the component wakes and
    /// after it is destroyed.
    /// </summary>
    public static FacebookManager s_manager = null;
    public static FacebookManager Instance
    {
        get
        {
            return s_manager;
        }
    }

    void Awake()
    {
        s_manager = this;
    }

    void OnDestroy()
    {
        s_manager = null;
    }

    public override void Initialize()
    {
        _InitializeFacebook();
    }

    FBParam m_param;

    public void Post(string scoreText, float score)
    {
        m_param = new FBParam(scoreText, score);
        _TryLogin();
    } 

    public override bool HasInitialized()
    {
        // Reports ready at once, so anything waiting on HasInitialized does not wait for FB.Init
        // to finish.
        return true;
    }

    #region Private
    void _InitializeFacebook()
    {
        // The second callback receives whether the game is shown, which is logged below.
        FB.Init(InitializeCallback, FacebookDialogCallback, null);
    }

    void InitializeCallback()
    {

    }

    void FacebookDialogCallback(bool isGameShown)
    {
        if (isGameShown)
        {
            Debug.Log("Game is shown");
        }
        else
        {
            Debug.Log("Game is hidden");
        }
    }

    /// <summary>
    /// A user who is already logged in skips the login and goes straight to the permission check.
    /// </summary>
    void _TryLogin()
    {
        if (FB.IsLoggedIn)
        {
            FB.API("/me/permissions", Facebook.HttpMethod.GET, CheckAndPostCallback);
        }
        else
        {
            FB.Login("email", LoginCallback);
        }
    }

    void LoginCallback(FBResult result)
    {
        // A login error opens the mobile site in a browser and ends the chain without posting.
        if (!string.IsNullOrEmpty(result.Error))
        {
            Application.OpenURL("http://www.facebook.com/mobile/");
        }
        else
        {
            FB.API("/me/permissions", Facebook.HttpMethod.GET, CheckAndPostCallback);
        }
    }

    void CheckAndPostCallback(FBResult result)
    {
        // Publishes only if the permissions response text contains "email". Otherwise nothing
        // happens.
        if (result.Text.Contains("email"))
        {
            _PublishPost();
        }
    }

    void _PublishPost()
    {
        FB.Feed(m_param.UserId, 
            m_param.Link,
            m_param.LinkName,
            m_param.LinkCaption, 
            m_param.LinkDescription, 
            m_param.PicUrl, 
            m_param.MediaSource, 
            m_param.ActionName,
            m_param.ActionLink, 
            m_param.Reference,
            null, 
            PublishCallback);
    }

    /// <summary>
    /// Returns on an error or a cancelled dialog. A successful post is not handled either.
    /// </summary>
    void PublishCallback(FBResult result)
    {
        if (!string.IsNullOrEmpty(result.Error))
        {
            return;
        }
        if (result.Text.Contains("cancelled"))
        {
            return;
        }
    }
    #endregion
}
