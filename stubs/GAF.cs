// Stand-in for the GAF Flash-animation runtime for Unity (GAF.Core, GAF.Assets, GAFInternal.Core): a movie clip plays
// named frame sequences at a fixed rate without drawing, and raises on_stop_play when a non-looping sequence ends.
// The host registers each clip's sequences with AddSequence, as the converted asset would hold them.
using System;
using System.Collections.Generic;
using UnityEngine;
using GAF.Assets;
using GAFInternal.Core;

namespace GAF.Assets
{
	public class GAFSequence
	{
		public string name;
		public uint startFrame, endFrame;
	}
}

namespace GAFInternal.Core
{
	public interface IGAFMovieClip
	{
		void stop();
	}
}

namespace GAF.Core
{
	public class GAFMovieClip : MonoBehaviour, IGAFMovieClip
	{
		public float fps = 30f;
		public bool loop;
		List<GAFSequence> sequences = new List<GAFSequence>();
		float frameTime;

		public event Action<IGAFMovieClip> on_stop_play;
		public GAFSequence currentSequence { get; private set; }
		public uint currentFrameNumber { get; private set; }
		public bool isPlaying { get; private set; }

		public void AddSequence(string name, uint startFrame, uint endFrame)
		{
			sequences.Add(new GAFSequence { name = name, startFrame = startFrame, endFrame = endFrame });
		}

		public bool setSequence(string sequenceName, bool playImmediately)
		{
			GAFSequence s = sequences.Find(q => q.name == sequenceName);
			if (s == null)
				return false;
			currentSequence = s;
			currentFrameNumber = s.startFrame;
			frameTime = 0f;
			isPlaying = playImmediately;
			return true;
		}

		public void pause() { isPlaying = false; }

		public void stop()
		{
			isPlaying = false;
			if (currentSequence != null)
				currentFrameNumber = currentSequence.startFrame;
		}

		public void gotoAndStop(uint frameNumber)
		{
			isPlaying = false;
			currentFrameNumber = frameNumber;
		}

		void Update()
		{
			if (!isPlaying)
				return;
			frameTime += Time.deltaTime;
			while (isPlaying && frameTime >= 1f / fps)
			{
				frameTime -= 1f / fps;
				if (currentFrameNumber < currentSequence.endFrame)
					currentFrameNumber++;
				else if (loop)
					currentFrameNumber = currentSequence.startFrame;
				else
				{
					isPlaying = false;
					frameTime = 0f;
					on_stop_play?.Invoke(this);
				}
			}
		}
	}
}
