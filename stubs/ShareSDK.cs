// Stand-in for ShareSDK (cn.sharesdk.unity3d): no network. A share prints what would be posted and
// reports success to shareHandler.
using System;
using System.Collections;
using UnityEngine;

namespace cn.sharesdk.unity3d
{
    public enum PlatformType
    {
        SinaWeibo,
        WeChatMoments
    }

    public enum ResponseState
    {
        Success,
        Fail,
        Cancel
    }

    public class ShareContent
    {
        string text, title, url, imageUrl;
        int shareType;

        public void SetText(string value) => text = value;
        public void SetTitle(string value) => title = value;
        public void SetUrl(string value) => url = value;
        public void SetImageUrl(string value) => imageUrl = value;
        public void SetShareType(int value) => shareType = value;

        public override string ToString()
        {
            return "type " + shareType + ", text \"" + (text ?? title) + "\", url " + url + ", image " + imageUrl;
        }
    }

    public class ShareSDK : MonoBehaviour
    {
        public delegate void EventHandler(int reqID, ResponseState state, PlatformType type, Hashtable result);

        public EventHandler shareHandler, authHandler, showUserHandler;
        int reqID;

        public int ShareContent(PlatformType platform, ShareContent content)
        {
            Console.WriteLine("share to " + platform + ": " + content);
            // The handler is called at once and always with Success; the real ShareSDK calls it
            // later, when the platform answers, and can report Fail or Cancel.
            shareHandler(++reqID, ResponseState.Success, platform, new Hashtable());
            return reqID;
        }
    }
}
