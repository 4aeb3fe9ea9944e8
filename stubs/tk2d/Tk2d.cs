// Stand-in for 2D Toolkit: sprites, the sprite animator, text meshes and the UI camera. Nothing is
// drawn; each keeps the state that the game sets.
using System;
using System.Collections.Generic;
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
	public Vector3 scale = Vector3.one;

	/// <summary>Not 2D Toolkit API: the name of the sprite shown, as SetSprite set it.</summary>
	public string spriteName;

	public int SortingOrder { get; set; }

	public bool SetSprite(string name)
	{
		spriteName = name;
		return true;
	}
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dSlicedSprite : tk2dBaseSprite
{
}

public class tk2dSpriteAnimationClip
{
	public string name;
	public float fps = 30f;
}

public class tk2dSpriteAnimator : MonoBehaviour
{
	readonly Dictionary<string, tk2dSpriteAnimationClip> clips = new Dictionary<string, tk2dSpriteAnimationClip>();
	tk2dSpriteAnimationClip current = new tk2dSpriteAnimationClip { name = string.Empty };
	bool playing;
	bool paused;

	public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip, int> AnimationEventTriggered;

	public tk2dSpriteAnimationClip CurrentClip { get { return current; } }

	public bool Playing { get { return playing && !paused; } }

	public void Play(string name)
	{
		if (!clips.TryGetValue(name, out current))
		{
			current = new tk2dSpriteAnimationClip { name = name };
			clips[name] = current;
		}
		playing = true;
	}

	public void Stop()
	{
		playing = false;
	}

	public void StopAndResetFrame()
	{
		playing = false;
	}

	public void Pause()
	{
		paused = true;
	}

	public void Resume()
	{
		paused = false;
	}
}

public class tk2dTextMesh : MonoBehaviour
{
	public string text = string.Empty;
}

public class tk2dUIItem : MonoBehaviour
{
}

public class tk2dUICamera : MonoBehaviour
{
	LayerMask raycastLayerMask = -1;

	public LayerMask FilteredMask { get { return raycastLayerMask; } }

	public void AssignRaycastLayerMask(LayerMask mask)
	{
		raycastLayerMask = mask;
	}
}

public class tk2dCamera : MonoBehaviour
{
	public Camera camera { get { return GetComponent<Camera>(); } }
}
