using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using OBMEREX.Network;
using UnityEngine;
using Xunit;

namespace Tests.Network
{
	// A game server on 127.0.0.1 that gives one answer to every command and keeps what it was sent.
	sealed class Server : IDisposable
	{
		readonly HttpListener m_listener = new HttpListener();
		readonly string m_answer;
		public readonly string Url;
		public string Path, Body;

		public Server(string answer)
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			Url = "http://127.0.0.1:" + port + "/api/";
			m_answer = answer;
			m_listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			m_listener.Start();
			Task.Run(Serve);
		}

		async Task Serve()
		{
			while (m_listener.IsListening)
			{
				HttpListenerContext c;
				try { c = await m_listener.GetContextAsync(); } catch (Exception) { return; }
				using (var reader = new StreamReader(c.Request.InputStream, Encoding.UTF8)) Body = reader.ReadToEnd();
				Path = c.Request.Url.AbsolutePath;
				byte[] data = Encoding.UTF8.GetBytes(m_answer);
				c.Response.OutputStream.Write(data, 0, data.Length);
				c.Response.Close();
			}
		}

		public void Dispose() { m_listener.Close(); }
	}

	public class NetworkTests
	{
		// The login task fills BCR_LoginManager's base URL from the server's "baseurl" (plus "/"); the patch
		// step before it is HTTPS only, so the test sets that field as the login answer would.
		static void PointAt(Server server)
		{
			typeof(BCR_LoginManager).GetField("mBaseUrl", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
				.SetValue(OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance, server.Url);
		}

		[Fact]
		public void TopPageAnswerIsPostedForAndAppliedToTheUserData()
		{
			Game.Start();
			Game.Managers();
			using (var server = new Server("{\"error\":\"0\",\"current_time\":1700000000,\"status\":{\"cash\":1234,\"gold\":{\"free\":300,\"purchase\":5},\"progress\":10,\"title\":1,\"tutorial_state\":2},\"top\":null,\"gacha\":[]}"))
			{
				PointAt(server);
				bool completed = false;
				BCR_NetworkInterface.RequestTopGet(res => completed = true, code => Assert.Fail("error " + code));
				Game.Run(() => completed);

				Assert.Equal("/api/home_top_page.cgi", server.Path);
				Assert.Contains("\"nid\":", server.Body);
				BCR_UserData user = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance;
				Assert.Equal(1234, user.GetCash());
				Assert.Equal(305, user.Status().GetGold());
				Assert.Equal(10, user.Status().GetProgress());
				Assert.Equal(1700000000, user.Time().GetReceiveTime());
				Assert.False(BCR_NetworkInterface.IsBusy());
			}
		}

		[Fact]
		public void ErrorAnswerReachesTheCallerWithItsCode()
		{
			string dir = Game.Start();
			Game.Managers();
			Game.LoadParams(dir);
			using (var server = new Server("{\"error\":\"703010\"}"))
			{
				PointAt(server);
				int error = 0;
				BCR_NetworkInterface.RequestFriendRequest(900001, res => Assert.Fail("completed"), code => error = code);
				Game.Run(() => error != 0);

				Assert.Equal(703010, error);
				Assert.Equal("/api/friend_request.cgi", server.Path);
				Assert.Contains("\"target_uid\":900001", server.Body);
				Assert.False(BCR_NetworkInterface.IsBusy());
			}
		}
	}
}
