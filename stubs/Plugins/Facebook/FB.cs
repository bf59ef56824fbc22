// Stand-in for the Facebook SDK (FB, FBResult, Facebook.HttpMethod): no network; it logs in at once and prints the post.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook
{
    public enum HttpMethod
    {
        GET,
        POST,
        DELETE,
    }
}

public class FBResult
{
    public FBResult(string text, string error)
    {
        Text = text;
        Error = error;
    }

    public string Text { get; private set; }

    public string Error { get; private set; }
}

public static class FB
{
    private static readonly List<string> s_granted = new List<string>();
    private static int s_postCount;

    public static bool IsLoggedIn { get; private set; }

    public static void Init(Action onInitComplete, Action<bool> onHideUnity, string authResponse)
    {
        onInitComplete();
    }

    /// <summary>Logs in and grants the comma-separated permissions of the scope.</summary>
    public static void Login(string scope, Action<FBResult> callback)
    {
        // Unlike the SDK, whose login dialog lets the user refuse, this grants every non-blank
        // permission, keeps it across logins and runs the callback before Login returns.
        foreach (string permission in scope.Split(','))
        {
            if (permission.Trim().Length > 0 && !s_granted.Contains(permission.Trim()))
            {
                s_granted.Add(permission.Trim());
            }
        }
        IsLoggedIn = true;
        Debug.Log("[facebook] Login, granted: " + string.Join(",", s_granted.ToArray()));
        callback(new FBResult("{\"is_logged_in\":true}", null));
    }

    /// <summary>Answers "/me/permissions" with the granted permissions; other queries are not served.</summary>
    public static void API(string query, Facebook.HttpMethod method, Action<FBResult> callback)
    {
        Debug.Log("[facebook] API " + method + " " + query);
        if (!IsLoggedIn || query != "/me/permissions")
        {
            callback(new FBResult(string.Empty, "The stand-in serves /me/permissions after a login only"));
            return;
        }
        List<string> entries = new List<string>();
        foreach (string permission in s_granted)
        {
            entries.Add("{\"permission\":\"" + permission + "\",\"status\":\"granted\"}");
        }
        callback(new FBResult("{\"data\":[" + string.Join(",", entries.ToArray()) + "]}", null));
    }

    /// <summary>Prints every field of the post and answers with a new post id.</summary>
    public static void Feed(string toId, string link, string linkName, string linkCaption, string linkDescription,
                            string picture, string mediaSource, string actionName, string actionLink, string reference,
                            Dictionary<string, string[]> properties, Action<FBResult> callback)
    {
        Debug.Log("[facebook] Feed post:");
        Debug.Log("  toId: " + toId);
        Debug.Log("  link: " + link);
        Debug.Log("  linkName: " + linkName);
        Debug.Log("  linkCaption: " + linkCaption);
        Debug.Log("  linkDescription: " + linkDescription);
        Debug.Log("  picture: " + picture);
        Debug.Log("  mediaSource: " + mediaSource);
        Debug.Log("  actionName: " + actionName);
        Debug.Log("  actionLink: " + actionLink);
        Debug.Log("  reference: " + reference);
        // The SDK's feed dialog can be cancelled; here every post succeeds, with ids post_1,
        // post_2 and so on.
        callback(new FBResult("{\"id\":\"post_" + (++s_postCount) + "\"}", null));
    }
}
