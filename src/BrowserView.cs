/*
 * Screen around MainController's shared web view: it listens for messages and key codes from that
 * view and returns to the previous screen when the page reports a successful submission, when the
 * second message type reports valid=yes, or when the user goes back. Each of these exits detaches
 * MainController's load-complete handler from the web view.
 */
using System;
using UnityEngine;

public class BrowserView : View {
	public UIButton backButton;

    public override void init()
    {
        UIEventListener.Get(backButton.gameObject).onClick += onBackPress;

        MainController.Instance.webView.OnReceivedMessage += HandleOnReceivedMessage;
        MainController.Instance.webView.OnReceivedKeyCode += HandleOnReceivedKeycode;
    }


    /// <summary>
    /// Handle the received message from web view.
    /// </summary>
    /// <param name="webView">Web view.</param>
    /// <param name="message">Message.</param>
    void HandleOnReceivedMessage(UniWebView webView, UniWebViewMessage message)
    {

       
        // A missing argument or any other failure while reading the message is caught and only
        // logged.
        try
        { 
            webView.OnLoadComplete -= MainController.Instance.webpageLoadComplete;
            
            var args = message.args;
       
            // A "confirm" message with success=1 also reports the question as submitted; any other
            // value leaves the browser open.
            if (message.path == "confirm")
            {
             
                if (args["success"] == "1")
                {
                    MainController.Instance.onBackFromBrowserPress();
                    MainController.Instance.onQuestionSubmitted();
                }
               
            } 
            else if(message.path == "facebook")
            {
                if(args["valid"] == "yes")
                {
                    MainController.Instance.onBackFromBrowserPress();
                }
            }
        }
        catch
        {
            Debug.LogWarning("ERROR in parsing message from web page");
        }
    }

    void HandleOnReceivedKeycode(UniWebView webView, int keyCode)
    {
        // Key code 4 takes the same path as the on-screen back button, with a null sender.
        if (keyCode == 4)
        {
            this.onBackPress(null);
        }
    }

	public override void show()
    {
		hideStatus ();
		NGUITools.SetActive(viewPanel.gameObject,true);
	}
    void onBackPress(GameObject sender)
    {


        // A page whose URL contains "thanks" counts as a submitted question even when the user
        // leaves by the back button.
        if (MainController.Instance.webView.currentUrl.Contains("thanks"))
        {
            MainController.Instance.onQuestionSubmitted();
        }         
       
        MainController.Instance.webView.Stop();
        MainController.Instance.webView.OnLoadComplete -= MainController.Instance.webpageLoadComplete;
        MainController.Instance.audioManager.playAudio(SOUNDS.BUTTON_PRESSED);
        MainController.Instance.onBackFromBrowserPress();


    }
}
