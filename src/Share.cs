/*
 * Posts the player's score through ShareSDK. Start wires result callbacks on the ShareSDK
 * component of the same object, and ShareGame builds platform-specific content from
 * GameLogic.boxCount. A successful share sets GameLogic.canContinue, which lets
 * GameLogic.GameContinue revive the round once.
 */
using UnityEngine;
using System.Collections;
using cn.sharesdk.unity3d;
using admob;
using UnityEngine.UI;

public class Share : MonoBehaviour
{
    /// <summary>
    /// Overwritten in Start by the component on this object, so an inspector value is not used.
    /// </summary>
    public ShareSDK ssdk;
    public PlatformType platformType;

    private ShareContent content;


    // Use this for initialization
    void Start()
    {
        //ShareSDK
        ssdk = this.gameObject.GetComponent<ShareSDK>();
        ssdk.shareHandler = ShareResultHandler;




        ssdk.authHandler = AuthResultHandler;
        ssdk.showUserHandler = GetUserInfoResultHandler;
    }

    public void ShareGame()
    {
        string msg = GameLogic.boxCount.ToString();

        content = new ShareContent();

        // Only the SinaWeibo and WeChatMoments branches fill content; any other platformType sends
        // an empty ShareContent.
        if (platformType == PlatformType.SinaWeibo)
        {

            // In this branch the link sits inside the text, while the other branch sets the title
            // and URL separately.
            content.SetText("do re mi fa so la si, My music tower has heap to " + msg + " layers!http://download.musictower.example/app");
            content.SetImageUrl("http://images.musictower.example/icon.jpg");

            content.SetShareType(2);
        }

        else if (platformType == PlatformType.WeChatMoments)
        {

            content.SetTitle("do re mi fa so la si, My music tower has heap to " + msg + " layers!");
            content.SetImageUrl("http://images.musictower.example/icon.jpg");
            content.SetUrl("http://download.musictower.example/app");
            content.SetShareType(4);
        }

        ssdk.ShareContent(platformType, content);

    }

    void AuthResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
        switch (state)
        {
            case ResponseState.Success:
                break;
            case ResponseState.Fail:
                break;
            case ResponseState.Cancel:
                break;
        }
    }

    void GetUserInfoResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
        switch (state)
        {
            case ResponseState.Success:
                break;
            case ResponseState.Fail:
                break;
            case ResponseState.Cancel:
                break;
        }
    }

    void ShareResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
        switch (state)
        {
            case ResponseState.Success:



                // Static flag read by GameLogic.GameContinue, which clears it again, so each
                // successful share allows one continue.
                GameLogic.canContinue = true;

                break;
            case ResponseState.Fail:
                break;
            case ResponseState.Cancel:
                break;
        }
    }
    // Update is called once per frame
    void Update()
    {

    }



}
