// Stand-in for the mobile social plug-in: SA_Singleton (its kept singleton object), SPTwitter and
// TWResult. It is a sign-in service, so the plain stand-in initialises successfully but refuses to
// authenticate; only a test's own call, SignInForTest(), signs a user in. Post succeeds only when
// signed in. Each call's event fires with the outcome on the next frame (a coroutine waiting one
// frame, so a timeScale of 0 does not hold it back), as the native plug-in answers later.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	static T current;

	/// <summary>The one instance: found in the scene, else made on a new GameObject kept across loads.</summary>
	public static T Instance
	{
		get
		{
			if (current == null) current = FindObjectOfType<T>();
			if (current == null)
			{
				GameObject go = new GameObject(typeof(T).Name);
				DontDestroyOnLoad(go);
				current = go.AddComponent<T>();
			}
			return current;
		}
	}

	public static T instance { get { return Instance; } }
}

public class TWResult
{
	public TWResult(bool isSucceeded, string data) { IsSucceeded = isSucceeded; }

	public bool IsSucceeded { get; private set; }
}

public class SPTwitter : SA_Singleton<SPTwitter>
{
	public event Action<TWResult> OnTwitterInitedAction = delegate { };
	public event Action<TWResult> OnAuthCompleteAction = delegate { };
	public event Action<TWResult> OnPostingCompleteAction = delegate { };

	public bool IsInited { get; private set; }
	public bool IsAuthed { get; private set; }
	/// <summary>The texts posted, most recent last, for tests to read.</summary>
	public readonly List<string> posts = new List<string>();

	public void Init(string consumerKey, string consumerSecret)
	{
		IsInited = true;
		StartCoroutine(Answer(() => OnTwitterInitedAction, new TWResult(true, string.Empty)));
	}

	/// <summary>Refused: no user can sign in here (unless a test signed one in).</summary>
	public void AuthenticateUser()
	{
		TWResult r = IsInited && IsAuthed ? new TWResult(true, string.Empty) : new TWResult(false, "authentication refused");
		StartCoroutine(Answer(() => OnAuthCompleteAction, r));
	}

	public void Post(string status)
	{
		bool ok = IsInited && IsAuthed;
		if (ok) posts.Add(status);
		StartCoroutine(Answer(() => OnPostingCompleteAction, new TWResult(ok, ok ? string.Empty : "not signed in")));
	}

	/// <summary>For tests only: signs a user in, as a successful authentication would.</summary>
	public void SignInForTest() { IsAuthed = true; }

	IEnumerator Answer(Func<Action<TWResult>> handlers, TWResult result)
	{
		yield return null;
		handlers()(result);
	}
}
