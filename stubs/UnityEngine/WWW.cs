// Stand-in for the Unity engine's WWW: a real HTTP POST of the given bytes as a form, made in the
// background; a coroutine that yields it resumes once it is done.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		readonly Task<HttpResponseMessage> request;
		string body;
		string failure;
		bool finished;

		public WWW(string url, byte[] postData)
		{
			var content = new ByteArrayContent(postData);
			content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/x-www-form-urlencoded");
			request = client.PostAsync(url, content);
		}

		public override bool keepWaiting { get { return !isDone; } }

		bool isDone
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
	}
}
