// Stand-in for the Unity engine's WWW and WWWForm: real HTTP through HttpClient (GET, or a form POST), with the
// text, bytes, error and response headers (keys in upper case) of the answer. A coroutine that yields a WWW
// resumes once the answer is in.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value)
		{
			fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty));
		}

		public void AddField(string fieldName, int value)
		{
			AddField(fieldName, value.ToString());
		}
	}

	public class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10), DefaultRequestHeaders = { ConnectionClose = true } };
		readonly Task request;
		byte[] body = new byte[0];
		string failure;
		readonly Dictionary<string, string> headers = new Dictionary<string, string>();

		public WWW(string url) : this(url, null)
		{
		}

		public WWW(string url, WWWForm form)
		{
			this.url = url;
			request = Fetch(url, form);
		}

		public string url { get; private set; }

		async Task Fetch(string address, WWWForm form)
		{
			try
			{
				HttpResponseMessage answer = form == null ? await client.GetAsync(address).ConfigureAwait(false) : await client.PostAsync(address, new FormUrlEncodedContent(form.fields)).ConfigureAwait(false);
				foreach (KeyValuePair<string, IEnumerable<string>> h in answer.Headers.Concat(answer.Content.Headers))
				{
					headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
				}
				body = await answer.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
				if (!answer.IsSuccessStatusCode)
				{
					failure = (int)answer.StatusCode + " " + answer.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				failure = e.Message;
			}
		}

		internal bool WaitDone()
		{
			request.Wait();
			return true;
		}

		public string error { get { WaitDone(); return failure; } }
		public byte[] bytes { get { WaitDone(); return body; } }
		public string text { get { WaitDone(); return Encoding.UTF8.GetString(body); } }
		public Dictionary<string, string> responseHeaders { get { WaitDone(); return headers; } }
		/// <summary>
		/// Unity decodes the downloaded image into the texture. This stub instead returns an 8 by 8
		/// texture whose data is the raw, undecoded body.
		/// </summary>
		public Texture2D texture { get { WaitDone(); return new Texture2D(8, 8) { name = url, data = body }; } }

		public static string EscapeURL(string s)
		{
			return Uri.EscapeDataString(s);
		}
	}
}
