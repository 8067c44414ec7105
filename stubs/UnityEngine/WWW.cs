// Stand-in for the Unity engine's WWW: a real HTTP request (a POST of the given bytes as a form,
// else a GET) made in the background; a coroutine that yields it resumes once it is done.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		readonly Task<HttpResponseMessage> request;
		string body;
		string failure;
		bool finished;

		public WWW(string url) { this.url = url; request = client.GetAsync(url); }
		public WWW(string url, byte[] postData)
		{
			this.url = url;
			var content = new ByteArrayContent(postData);
			content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/x-www-form-urlencoded");
			request = client.PostAsync(url, content);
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
