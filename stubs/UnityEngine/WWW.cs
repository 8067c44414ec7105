// Stand-in for the Unity engine's WWW and WWWForm: a real HTTP request (a POST when a form is
// given, else a GET) made in the background; a coroutine that yields it resumes once it is done.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty)); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
		public byte[] data { get { return new FormUrlEncodedContent(fields).ReadAsByteArrayAsync().Result; } }
	}

	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		readonly Task<HttpResponseMessage> request;
		string body;
		string failure;
		bool finished;

		public WWW(string url) { this.url = url; request = client.GetAsync(url); }
		public WWW(string url, WWWForm form)
		{
			this.url = url;
			request = client.PostAsync(url, new FormUrlEncodedContent(form.fields));
		}

		public string url { get; private set; }
		public override bool keepWaiting { get { return !isDone; } }

		public bool isDone
		{
			get
			{
				if (finished) return true;
				if (!request.IsCompleted) return false;
				try
				{
					HttpResponseMessage response = request.Result;
					body = response.Content.ReadAsStringAsync().Result;
					if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
				catch (Exception e)
				{
					body = string.Empty;
					failure = (e.InnerException ?? e).Message;
				}
				finished = true;
				return true;
			}
		}

		public string text { get { return isDone ? body : string.Empty; } }
		public string error { get { return isDone ? failure : null; } }
		public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(text); } }
		public float progress { get { return isDone ? 1 : 0; } }
		public void Dispose() { }
	}
}
