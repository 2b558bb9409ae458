// Stand-in for UniWebView, the device's in-app browser (a plain stand-in): it records and prints the page it is told
// to load, raises OnLoadComplete, and lets the host raise a message from the page ("uniwebview://path?key=value")
// or a key code.
using System;
using System.Collections.Generic;
using UnityEngine;

public struct UniWebViewMessage
{
	public string rawMessage;
	public string scheme;
	public string path;
	public Dictionary<string, string> args;

	public UniWebViewMessage(string raw)
	{
		rawMessage = raw;
		int schemeEnd = raw.IndexOf("://", StringComparison.Ordinal);
		scheme = schemeEnd < 0 ? string.Empty : raw.Substring(0, schemeEnd);
		string rest = schemeEnd < 0 ? raw : raw.Substring(schemeEnd + 3);
		int query = rest.IndexOf('?');
		path = query < 0 ? rest : rest.Substring(0, query);
		args = new Dictionary<string, string>();
		if (query >= 0)
		{
			foreach (string pair in rest.Substring(query + 1).Split('&'))
			{
				string[] kv = pair.Split('=');
				args[Uri.UnescapeDataString(kv[0])] = kv.Length > 1 ? Uri.UnescapeDataString(kv[1]) : string.Empty;
			}
		}
	}
}

public class UniWebView : MonoBehaviour
{
	public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);
	public delegate void ReceivedMessageDelegate(UniWebView webView, UniWebViewMessage message);
	public delegate void ReceivedKeyCodeDelegate(UniWebView webView, int keyCode);

	public event LoadCompleteDelegate OnLoadComplete;
	public event ReceivedMessageDelegate OnReceivedMessage;
	public event ReceivedKeyCodeDelegate OnReceivedKeyCode;

	public string currentUrl { get; private set; }
	public bool visible { get; private set; }

	public void Load(string url)
	{
		currentUrl = url;
		Console.WriteLine("[web view] loads " + url);
		if (OnLoadComplete != null)
		{
			OnLoadComplete(this, true, null);
		}
	}

	public void Show()
	{
		visible = true;
	}

	public void Hide()
	{
		visible = false;
	}

	public void Stop()
	{
	}

	// The host's side: a message from the page, or a key pressed on the device.
	public void ReceiveMessage(string raw)
	{
		if (OnReceivedMessage != null)
		{
			OnReceivedMessage(this, new UniWebViewMessage(raw));
		}
	}

	public void ReceiveKeyCode(int keyCode)
	{
		if (OnReceivedKeyCode != null)
		{
			OnReceivedKeyCode(this, keyCode);
		}
	}
}
