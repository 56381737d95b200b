// Stand-in for the game engine (UnityEngine): EngineHost, not engine API: the control panel through
// which the host (the example, the tests) plays the engine's player: frames, scenes, input, the log.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class EngineHost
	{
		/// <summary>Every frame lasts this long; Time.deltaTime = FrameTime * Time.timeScale.</summary>
		public const float FrameTime = 1f / 30f;

		/// <summary>
		/// Creates a scene's root objects by name; false = unknown scene (it opens empty, with a
		/// warning logged). Objects made while it runs get Awake / OnEnable after it returns, as a
		/// loaded scene's objects do, so their fields can be set first.
		/// </summary>
		public static Func<string, bool> SceneBuilder;

		/// <summary>Every log line, and "[scene] name" on each scene load.</summary>
		public static List<string> Log = new List<string>();

		/// <summary>If set, each log line is passed here too.</summary>
		public static Action<string> Echo;

		/// <summary>Names of the scenes loaded, in order.</summary>
		public static List<string> LoadedScenes = new List<string>();

		/// <summary>Debug.LogError calls plus exceptions caught from game callbacks.</summary>
		public static int ErrorCount;

		/// <summary>Raised by Reset, after the engine's own state is cleared, for the other stand-ins' caches.</summary>
		public static event Action OnReset;

		/// <summary>
		/// A fresh engine: every object is destroyed (DontDestroyOnLoad ones too) without callbacks,
		/// as when a process ends; the log, errors, scenes, time, input and coroutines are cleared;
		/// then OnReset runs (PlayerPrefs cache, Resources cache, Screen, Random).
		/// </summary>
		public static void Reset()
		{
			EngineCore.Reset();
			Log.Clear();
			LoadedScenes.Clear();
			ErrorCount = 0;
			Application.loadedLevelName = "";
			Time.Reset();
			Input.Reset();
			if (OnReset != null)
				OnReset();
		}

		/// <summary>Loads the scene now, as Application.LoadLevel does at the end of a frame.</summary>
		public static void LoadScene(string name)
		{
			EngineCore.LoadScene(name);
		}

		/// <summary>
		/// One frame: pending scene load, Start, Update, coroutines and Invokes, LateUpdate,
		/// end-of-frame destroys, then a scene load asked for during the frame.
		/// </summary>
		public static void Step()
		{
			Time.BeginFrame();
			Input.BeginFrame();
			EngineCore.Frame();
			Input.EndFrame();
		}

		/// <summary>Steps frames until seconds of frame time have passed (unscaled, so a paused game still ends).</summary>
		public static void Run(float seconds)
		{
			int frames = (int)Math.Ceiling(seconds / FrameTime - 0.001);
			for (int i = 0; i < frames; i++)
				Step();
		}

		/// <summary>Steps until done() is true (checked before each frame) or maxSeconds have passed; returns done().</summary>
		public static bool RunUntil(Func<bool> done, float maxSeconds)
		{
			int frames = (int)Math.Ceiling(maxSeconds / FrameTime - 0.001);
			for (int i = 0; i < frames && !done(); i++)
				Step();
			return done();
		}

		/// <summary>GetKeyDown is true during the next frame.</summary>
		public static void PressKey(KeyCode key) { Input.PressKey(key); }

		/// <summary>Nothing reads a held key, so letting it go changes nothing.</summary>
		public static void ReleaseKey(KeyCode key) { }

		/// <summary>Sets Input.mousePosition and button 0; GetMouseButtonDown is true the next frame when it goes down.</summary>
		public static void SetMouse(Vector3 position, bool buttonHeld) { Input.SetMouse(position, buttonHeld); }

		/// <summary>
		/// A click as the UI library delivers it, now: OnPress(true), OnPress(false), OnClick. Like the
		/// UI camera's ray, it misses an inactive object and one whose collider is switched off.
		/// </summary>
		public static void Click(GameObject target)
		{
			if (!Reachable(target))
				return;
			target.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			target.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		}

		/// <summary>The pointer moving over (true) or off (false) the object: OnHover(over).</summary>
		public static void Hover(GameObject target, bool over)
		{
			if (!Reachable(target))
				return;
			target.SendMessage("OnHover", over, SendMessageOptions.DontRequireReceiver);
		}

		static bool Reachable(GameObject target)
		{
			Collider collider = target.GetComponent<Collider>();
			return target.activeInHierarchy && (collider == null || collider.enabled);
		}
	}
}
