// Stand-in for the engine (Unity): WWW, a real HTTP GET in the background.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW
	{
		private static readonly HttpClient Client = new HttpClient();
		private readonly Task<string[]> _request;

		public WWW(string url)
		{
			_request = Task.Run(() => Get(url));
		}

		public bool isDone
		{
			get { return _request.IsCompleted; }
		}

		public string text
		{
			get { return isDone ? _request.Result[0] : null; }
		}

		public string error
		{
			get { return isDone ? _request.Result[1] : null; }
		}

		// The body and the error (null on success).
		private static async Task<string[]> Get(string url)
		{
			try
			{
				using (HttpResponseMessage response = await Client.GetAsync(url))
				{
					string body = await response.Content.ReadAsStringAsync();
					return new[] { body, response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase };
				}
			}
			catch (Exception e)
			{
				return new[] { "", e.Message };
			}
		}
	}
}
