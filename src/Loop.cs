/*
 * Loops one clip by overlapping AudioSources. In multi-channel mode, Update adds one source per
 * frame until there are channels sources, each with its own copy of the clip. Every frame,
 * DoLoopMultiChannels starts the next idle source at skipTimeLength once the current one passes
 * insertTimeLength. DoLoop is a single-source alternative that replays on a timer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/*
 * Control the audio file clip Time Sample to achieve the Loop action
 */
public class Loop : MonoBehaviour
{
	/// <summary>
	/// Number of timed replays left for LoopCoroutine. -1 repeats forever; 0 or any other value
	/// plays the clip only once.
	/// </summary>
	public float loopTime = -1;
	public float skipTimeLength;			// For It should RePaly from the End to the next start time, for Example: (End-beginTime)
	public float insertTimeLength;			// Means from which time is begin to Play the next clip
	
	public bool isLoopMultiChannels = true;
	
	public int channels = 2;
	private List<AudioSource> loopChannels = new List<AudioSource>();
	
	public float fadeInVolume;
	public float fadeInTime;
	
	void OnEnable()
	{
		// Rewinds the component's own source, which becomes the first loop channel.
		audio.timeSamples = 0;
		
		this.loopChannels.Add(this.audio);
	}
	
	void Update()
	{
		if (isLoopMultiChannels)
		{
			if (this.loopChannels.Count < this.channels)
			{
				AudioSource newLoopChannel = transform.gameObject.AddComponent<AudioSource>();
				// Each channel gets its own instantiated copy of the clip, with volume, pitch and
				// priority copied from the first source.
				newLoopChannel.clip = (AudioClip)GameObject.Instantiate(audio.clip);
				newLoopChannel.volume = audio.volume;
				newLoopChannel.pitch = audio.pitch;
				newLoopChannel.priority = audio.priority;
				
				this.loopChannels.Add(newLoopChannel);
				// New channels are also registered in the audio manager's list of looping sources.
				AudioManager_UNITY.instance.loopPlayingSourceList.Add(newLoopChannel);
			}
			DoLoopMultiChannels();
		}
	}
	
	public void DoLoop()
	{
		StartCoroutine(LoopCoroutine());
	}
	
	/// <summary>
	/// Waits one full clip length, then keeps replaying from the skip point every (length minus
	/// skip) seconds. For example, a 30 s clip with skipTimeLength 2 replays from 2 s every 28 s.
	/// </summary>
	IEnumerator LoopCoroutine()
	{
		audio.timeSamples = 0;
		
		yield return new WaitForSeconds(audio.clip.length);
		
		if (loopTime > 0)
		{
			while(loopTime > 0)
			{
				Replay();
				loopTime--;
				
				yield return new WaitForSeconds(audio.clip.length - skipTimeLength);
			}
		}
		else if (loopTime == -1)
		{
			while(true)
			{
				Replay();
				yield return new WaitForSeconds(audio.clip.length - skipTimeLength);
			}
		}
	}
	
	void Replay()
	{
		audio.Stop();
		
		// Seconds become a sample index; 2 s at 44100 Hz is sample 88200.
		audio.timeSamples = (int)(skipTimeLength * audio.clip.frequency);
		// Each replay resets the volume to 0.75.
		audio.volume = 0.75f;
		audio.Play();
	}
	
	[ContextMenu("PrintInsertTimeLengthFrequency")]
	void PrintInsertTimeLengthFrequency()
	{
		Debug.Log(insertTimeLength * audio.clip.frequency);
	}
	
	[ContextMenu("PrintSampleTimes")]
	void PrintSampleTimes()
	{
		for (int i = 0; i < loopChannels.Count; i++)
		{
			Debug.Log(loopChannels[i].timeSamples);
		}
	}
	
	/// <summary>
	/// The threshold is in samples; insertTimeLength 10 at 44100 Hz is 441000. The next index wraps
	/// from the last channel to 0, and the break starts at most one channel per frame.
	/// </summary>
	void DoLoopMultiChannels()
	{
		for (int i = 0; i < this.loopChannels.Count; i++)
		{
			if (loopChannels[i].timeSamples > (insertTimeLength * audio.clip.frequency))
			{
				
				int nextChannelIndex = i == loopChannels.Count - 1 ? 0 : i + 1;
				
				if (!loopChannels[nextChannelIndex].isPlaying)
				{
					loopChannels[nextChannelIndex].timeSamples = (int)(skipTimeLength * audio.clip.frequency);
					loopChannels[nextChannelIndex].Play();
					
					break;
				}
			}
		}
	}
}
