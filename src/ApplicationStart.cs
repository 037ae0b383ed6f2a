/*
 * Reads the app's launch URL once, turns its host into OpenCommand and its query into
 * OpenParameters, and raises InterAppAction with both. TryCheck drives the path: the hasChecked
 * guard, the platform lookup, then HandleOpenURL, which parses and fires the event only when
 * parsing succeeds. Pausing while logged in with Facebook posts local data for sync.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ApplicationStart : MonoSingleton<ApplicationStart>
{
	private bool hasChecked = false;

	public event Action<string, Dictionary<string, string>> InterAppAction;

	public string OpenCommand
	{
		get;
		private set;
	}

	public Dictionary<string, string> OpenParameters
	{
		get;
		private set;
	}

	public void TryCheck()
	{
        // Later calls return at once, so the launch URL is read only once per instance.
        if (this.hasChecked)
        {
            return;
        }
        this.hasChecked = true;

		string launchUrl = this.GetLaunchUrl();

		if (!String.IsNullOrEmpty(launchUrl))
		{
			this.HandleOpenURL(launchUrl);
		}
	}

	private string GetLaunchUrl()
	{
		return Reg.PlatformAPI.GetLaunchURLString();
	}

	private bool ParseOpenUrl(string url)
	{
        // Both are cleared first so a failed parse leaves no values from an earlier URL.
        this.OpenCommand = null;
        this.OpenParameters = null;

        if (String.IsNullOrEmpty(url))
		{
			return false;
		}

		Uri parsedUri = new Uri(url);
		string command = parsedUri.Host;

		if (String.IsNullOrEmpty(command))
		{
			return false;
		}

		this.OpenCommand = command;

		this.OpenParameters = this.ParseQueryParameters(parsedUri);

		return true;
	}

    private Dictionary<string, string> ParseQueryParameters(Uri uri)
    {
        if (uri == null || uri.Query.Length == 0)
        {
            return null;
        }

        // Pairs split on & or ;, then each pair on =. A repeated key joins its values with commas,
        // and a key with no = maps to an empty string. So "a=1&b=x=y&a=2&f" gives a → "1,2", b →
        // "x=y", f → "".
        return uri.Query.TrimStart('?')
                      .Split(new char[] { '&', ';' }, StringSplitOptions.RemoveEmptyEntries)
                      .Select(parameter => parameter.Split(new char[] { '=' }, StringSplitOptions.RemoveEmptyEntries))
                      .GroupBy(parts => parts[0],
                               parts => parts.Length > 2 ? string.Join("=", parts, 1, parts.Length - 1) : (parts.Length > 1 ? parts[1] : ""))
                      .ToDictionary(grouping => grouping.Key,
                                    grouping => string.Join(",", grouping.ToArray()));
    }

    private void HandleOpenURL(string url)
	{
        if (!this.ParseOpenUrl(url))
        {
            return;
        }

		if (this.hasChecked == true&& this.InterAppAction != null)
		{
			this.InterAppAction(this.OpenCommand, this.OpenParameters);
		}
	}

	private void OnApplicationPause(bool pauseStatus)
	{
		if (pauseStatus == true && LoginHelper.IsLoggedIn(AuthType.Facebook))
		{
			MonoSingleton<SynchronizeScr>.Instance.PostLocalData();
		}
	}
}
