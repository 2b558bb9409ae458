// Stand-in for the Braravex BRARETEC analytics SDK (a plain stand-in): it keeps and logs every action and state it
// is given, with their parameters, and sends nothing.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Braravex
{
	public class BRARETEC
	{
		public static readonly BRARETEC Instance = new BRARETEC();

		public readonly List<string> Events = new List<string>();
		public string UserIdentifier { get; private set; }

		public void SetUserIdentifier(string identifier)
		{
			UserIdentifier = identifier;
		}

		public void TrackAction(string action)
		{
			TrackAction(action, new Dictionary<string, object>());
		}

		public void TrackAction(string action, Dictionary<string, object> parameters)
		{
			Keep("action", action, parameters);
		}

		public void TrackState(string state, Dictionary<string, object> parameters)
		{
			Keep("state", state, parameters);
		}

		void Keep(string kind, string name, Dictionary<string, object> parameters)
		{
			string entry = kind + " " + name + " {" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + "}";
			Events.Add(entry);
			Debug.Log("[analytics] " + entry);
		}
	}
}
