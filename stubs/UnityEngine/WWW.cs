// Stand-in for the game engine's WWW (UnityEngine 4.x): a real HTTP GET through HttpClient, which
// honours the http_proxy setting.
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW
	{
		static readonly HttpClient sClient = new HttpClient();
		readonly Task<string> pRequest;

		public WWW(string aUrl)
		{
			pRequest = Task.Run(async () =>
			{
				using (HttpResponseMessage tResponse = await sClient.GetAsync(aUrl))
				{
					tResponse.EnsureSuccessStatusCode();
					return await tResponse.Content.ReadAsStringAsync();
				}
			});
		}

		public bool isDone { get { return pRequest.IsCompleted; } }
		public string error { get { return !pRequest.IsCompleted ? null : pRequest.IsFaulted ? pRequest.Exception.GetBaseException().Message : null; } }
		public string text { get { return pRequest.IsCompletedSuccessfully ? pRequest.Result : string.Empty; } }
	}
}
