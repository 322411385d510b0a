/*
 * Plays Sound objects one at a time per channel, each channel lazily getting a queue with its own
 * AudioSource. Callers go through the singleton set in Awake. The head of a queue is the sound
 * playing, and its DidStop callback removes it and starts the next.
 */
using System.Collections.Generic;
using UnityEngine;

public class Audio : MonoBehavclops
{
	#region Enums

	public enum Channel
	{
		Default,
	}

	public enum Priority
	{
		Interupt,
		PlayNext,
		Queue,
	}

	#endregion

	#region Internal types

	private class Queue
	{
		private AudioSource _source;

		private List<Sound> _queue;

		public Queue(GameObject obj)
		{
			_source = obj.AddComponent<AudioSource>();

			_queue = new List<Sound>();
		}

		public void Enqueue(Sound sound, Priority priority)
		{
			if (priority == Priority.Queue)
			{
				_queue.Add(sound);

				// A count of one means nothing was playing, so it starts at once; otherwise it
				// waits behind the others.
				if (_queue.Count == 1)
				{
					PlayNext();
				}
			}
			else if (_queue.Count == 0)
			{
				_queue.Add(sound);
				PlayNext();
			}
			else
			{
				// With [A, B] and A playing, adding C gives [A, C, B]; Interupt then stops A,
				// whose DidStop moves on to C.
				_queue.Insert(1, sound);

				if (priority == Priority.Interupt)
				{
					_queue[0].Stop();
				}
			}
		}

		private void PlayNext()
		{
			if (_queue.Count == 0)
			{
				return;
			}

			var sound = _queue[0];
			// The handler is removed again in SoundDidStop, so a sound queued twice calls back
			// once per play.
			sound.DidStop += SoundDidStop;

			sound.Play(_source);
		}

		private void SoundDidStop(Sound sound)
		{
			if (sound != _queue[0])
			{
				Debug.LogWarning("Got stop callback for wrong sound: " + sound.Name + "   " + _queue[0].Name);
			}

			sound.DidStop -= SoundDidStop;

			// Unsubscribing, removing the head and then calling PlayNext keeps index 0 on the
			// sound that is playing.
			_queue.RemoveAt(0);
			PlayNext();
		}
	}

	#endregion

	#region Singleton

	private static Audio _instance;

	public static Audio Instance
	{
		get
		{
			return _instance;
		}
	}

	public void Awake()
	{
		_instance = this;
	}

	public void OnDestroy()
	{
		_instance = null;
	}

	#endregion

	#region Public interface

	public void PlaySound(Sound sound, Channel channel = Channel.Default)
	{
		QueueSound(sound, Channel.Default, Priority.Interupt);
	}

	public void QueueSound(Sound sound, Priority priority)
	{
		QueueSound(sound, Channel.Default, priority);
	}

	public void QueueSound(Sound sound, Channel channel = Channel.Default, Priority priority = Priority.Queue)
	{
		var queue = GetQueue(channel);

		queue.Enqueue(sound, priority);
	}

	#endregion

	#region Internal data

	private Dictionary<Channel, Queue> _queues;

	#endregion

	#region Internal methods

	private Queue GetQueue(Channel channel)
	{
		if (_queues == null)
		{
			_queues = new Dictionary<Channel, Queue>();
		}

		if (_queues.ContainsKey(channel))
		{
			return _queues[channel];
		}

		var newQueue = new Queue(GameObject);
		_queues.Add(channel, newQueue);

		return newQueue;
	}

	#endregion
}
