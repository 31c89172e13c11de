// Stand-in for the Unity engine: the social platform (no platform service here: sign-in answers false),
// and namespaces the scripts import without using a type from them.
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		void Authenticate(Action<bool> callback);
		bool authenticated { get; }
		string id { get; }
		string userName { get; }
	}
}

namespace UnityEngine
{
	public static class Social
	{
		class LocalUser : SocialPlatforms.ILocalUser
		{
			public void Authenticate(Action<bool> callback) { if (callback != null) callback(false); }
			public bool authenticated { get { return false; } }
			public string id { get { return "0"; } }
			public string userName { get { return ""; } }
		}
		static readonly SocialPlatforms.ILocalUser s_user = new LocalUser();
		public static SocialPlatforms.ILocalUser localUser { get { return s_user; } }
	}
}

// A namespace exists in an assembly only through a type in it.
namespace UnityEngine.Events { internal static class NamespaceMarker { } }
namespace UnityEngine.Serialization { internal static class NamespaceMarker { } }
