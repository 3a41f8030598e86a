// Stands in for UnityEngine.WWW: a real HTTP GET run in the background from construction.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWW
	{
		/// <summary>
		/// A request running past 5 s ends with the exception's message as its error, a limit
		/// Unity's WWW does not set of its own.
		/// </summary>
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
		volatile bool done;
		string body = "", failure;

		public WWW(string url)
		{
			Task.Run(async () =>
			{
				try
				{
					using var response = await client.GetAsync(url);
					body = await response.Content.ReadAsStringAsync();
					if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
				catch (Exception e) { body = ""; failure = e.Message; }
				done = true;
			});
		}

		public bool isDone => done;
		public string error => done ? failure : null;
		public string text => done ? body : "";
	}
}
