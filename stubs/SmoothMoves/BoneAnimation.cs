// Stand-in for SmoothMoves (bone animation): BoneAnimation, the component that plays an asset's clips and fires their user triggers.
using System.Collections.Generic;
using UnityEngine;

namespace SmoothMoves
{
	/// <summary>
	/// Plays the clips listed in clips (the animation asset's data). Each Update advances the
	/// playing clip by Time.deltaTime * speed and fires the user triggers whose time was passed; a
	/// clip that does not loop ends after its length and the next queued clip starts. With
	/// playAutomatically the first clip plays when the component is enabled. Bones draw nothing:
	/// mesh colour and texture swaps are plain state.
	/// </summary>
	public class BoneAnimation : MonoBehaviour
	{
		public List<BoneAnimationClip> clips = new List<BoneAnimationClip>();
		public bool playAutomatically = true;
		public Color mMeshColor = Color.white;
		public bool updateColors;

		private readonly Dictionary<string, BoneAnimationState> states = new Dictionary<string, BoneAnimationState>();
		private readonly List<string> queue = new List<string>();
		private readonly Dictionary<string, string> swappedTextures = new Dictionary<string, string>();
		private BoneAnimationState current;
		private float time;
		private UserTriggerDelegate userTriggers;

		public BoneAnimationState this[string clipName]
		{
			get
			{
				BoneAnimationState state;
				if (!states.TryGetValue(clipName, out state))
				{
					state = new BoneAnimationState(clipName, clips.Find(c => c.name == clipName));
					states[clipName] = state;
				}
				return state;
			}
		}

		/// <summary>
		/// "atlas/texture" of each swapped original to "atlas/texture" of what replaces it.
		/// </summary>
		public IReadOnlyDictionary<string, string> SwappedTextures
		{
			get { return swappedTextures; }
		}

		private void OnEnable()
		{
			if (playAutomatically && clips.Count > 0)
			{
				Stop();
				Play(clips[0].name);
			}
		}

		private void Update()
		{
			if (current == null)
			{
				return;
			}
			BoneAnimationState playing = current;
			float from = time;
			float to = time + Time.deltaTime * playing.speed;
			List<string> tags = new List<string>();
			if (playing.loop)
			{
				while (to >= playing.length)
				{
					playing.CollectTriggers(from, playing.length, false, tags);
					from = 0f;
					to -= playing.length;
				}
				playing.CollectTriggers(from, to, false, tags);
				time = to;
			}
			else if (to >= playing.length)
			{
				playing.CollectTriggers(from, playing.length, true, tags);
				current = null;
				time = 0f;
				if (queue.Count > 0)
				{
					string next = queue[0];
					queue.RemoveAt(0);
					StartClip(next);
				}
			}
			else
			{
				playing.CollectTriggers(from, to, false, tags);
				time = to;
			}
			foreach (string tag in tags)
			{
				if (userTriggers != null)
				{
					userTriggers(new UserTriggerEvent(tag));
				}
			}
		}

		/// <summary>
		/// Plays the first clip of the asset.
		/// </summary>
		public void Play()
		{
			if (clips.Count > 0)
			{
				Play(clips[0].name);
			}
		}

		/// <summary>
		/// Plays the clip from its start and drops the queue; a clip already playing goes on
		/// without rewinding.
		/// </summary>
		public void Play(string clipName)
		{
			queue.Clear();
			if (current == null || current.name != clipName)
			{
				StartClip(clipName);
			}
		}

		public void CrossFade(string clipName)
		{
			Play(clipName);
		}

		/// <summary>
		/// Plays the clip once the playing one ends, or now when none plays.
		/// </summary>
		public void CrossFadeQueued(string clipName)
		{
			if (current == null)
			{
				StartClip(clipName);
			}
			else
			{
				queue.Add(clipName);
			}
		}

		public void Stop()
		{
			current = null;
			time = 0f;
			queue.Clear();
		}

		public void RegisterUserTriggerDelegate(UserTriggerDelegate triggerDelegate)
		{
			userTriggers += triggerDelegate;
		}

		public void SetMeshColor(Color color)
		{
			mMeshColor = color;
		}

		public void SwapTexture(string originalAtlas, string originalTexture, string newAtlas, string newTexture)
		{
			swappedTextures[originalAtlas + "/" + originalTexture] = newAtlas + "/" + newTexture;
		}

		public void RestoreTextures()
		{
			swappedTextures.Clear();
		}

		private void StartClip(string clipName)
		{
			current = this[clipName];
			time = 0f;
		}
	}
}
