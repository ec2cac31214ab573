// Stand-in for the SelriVo portal's achievement server: a small HTTP server on 127.0.0.1 that the
// game reaches through its SelriVoServer setting. It answers an achievement unlock
// with {"status":{"success":true}} when the request carries an api_key, a user_id and a
// user_token, and with success false otherwise. One line is printed for each request.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SelriVoServer
{
	public static class Server
	{
		public static void Main(string[] aArgs)
		{
			int tPort = aArgs.Length > 0 ? int.Parse(aArgs[0]) : 8123;
			TcpListener tListener = Start(tPort);
			Console.WriteLine("SelriVo server on 127.0.0.1:" + tPort);
			Thread.Sleep(Timeout.Infinite);
			GC.KeepAlive(tListener);
		}

		/// <summary>Listens on 127.0.0.1 at aPort (0: any free port) and answers each request on a thread of its own.</summary>
		public static TcpListener Start(int aPort)
		{
			TcpListener tListener = new TcpListener(IPAddress.Loopback, aPort);
			tListener.Start();
			new Thread(() =>
			{
				try
				{
					while (true)
					{
						TcpClient tClient = tListener.AcceptTcpClient();
						new Thread(() => Answer(tClient)) { IsBackground = true }.Start();
					}
				}
				catch (SocketException) { }
				catch (ObjectDisposedException) { }
			}) { IsBackground = true }.Start();
			return tListener;
		}

		static void Answer(TcpClient aClient)
		{
			using (aClient)
			using (NetworkStream tStream = aClient.GetStream())
			{
				StreamReader tReader = new StreamReader(tStream, Encoding.ASCII);
				string tRequestLine = tReader.ReadLine() ?? string.Empty;
				string tLine;
				while (!string.IsNullOrEmpty(tLine = tReader.ReadLine())) { }
				string[] tParts = tRequestLine.Split(' ');
				string tUrl = tParts.Length > 1 ? tParts[1] : string.Empty;
				bool tSuccess = tUrl.Contains("/unlock_achievement_") && HasValue(tUrl, "api_key") && HasValue(tUrl, "user_id") && HasValue(tUrl, "user_token");
				Console.WriteLine("SelriVo server: " + tUrl + " -> success " + tSuccess.ToString().ToLowerInvariant());
				string tBody = "{\"status\":{\"success\":" + tSuccess.ToString().ToLowerInvariant() + "}}";
				string tResponse = "HTTP/1.1 200 OK\r\nContent-Type: application/json\r\nContent-Length: " + tBody.Length + "\r\nConnection: close\r\n\r\n" + tBody;
				byte[] tBytes = Encoding.ASCII.GetBytes(tResponse);
				tStream.Write(tBytes, 0, tBytes.Length);
			}
		}

		static bool HasValue(string aUrl, string aName)
		{
			int tAt = aUrl.IndexOf(aName + "=", StringComparison.Ordinal);
			if (tAt < 0) return false;
			int tStart = tAt + aName.Length + 1;
			return tStart < aUrl.Length && aUrl[tStart] != '&';
		}
	}
}
