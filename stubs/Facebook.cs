// Stand-in for the Facebook SDK for Unity: init, sign-in and link sharing. Sign-in always
// succeeds, and a shared link is printed instead of posted.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
	public delegate void InitDelegate();

	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public interface IResult { }

	public interface ILoginResult : IResult { }

	public interface IShareResult : IResult { }

	internal class Result : ILoginResult, IShareResult { }

	public static class FB
	{
		public static bool IsInitialized { get; private set; }

		public static bool IsLoggedIn { get; private set; }

		public static void Init(InitDelegate onInitComplete)
		{
			IsInitialized = true;
			onInitComplete();
		}

		public static void ActivateApp() { }

		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			IsLoggedIn = true;
			callback(new Result());
		}

		public static void ShareLink(Uri contentURL, string contentTitle, string contentDescription, Uri photoURL, FacebookDelegate<IShareResult> callback)
		{
			UnityEngine.Debug.Log("Facebook share: " + contentURL + " | " + contentTitle + " | " + contentDescription);
			callback(new Result());
		}
	}
}
