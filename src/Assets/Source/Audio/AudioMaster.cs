/*
 * Plays background music, level results and short effects through three AudioSource fields,
 * reached through the static instance set in Awake. RecreateSources moves all three onto the
 * current main camera, and the private effectsSource is set nowhere else, so ButtonClick and
 * GearShift depend on it having run first. Both result clips go through one source, so starting
 * one result replaces the other.
 */
using Assets.Source.Utilities;
using UnityEngine;

namespace Assets.Source.Audio
{
	/// <summary>
	/// Plays the music and sounds from sources kept on the main camera.
	/// </summary>
	public class AudioMaster : MonoBehaviour, ISingleton
	{
		public static AudioMaster instance;

		[Header("Clips")]
		public AudioClip levelBG;
		public AudioClip buttonClick;
		public AudioClip gearShift;
		public AudioClip levelComplete;
		public AudioClip levelFailed;

		public AudioSource[] basesAudios;
		public AudioSource BGSource;
		public AudioSource levelResultSource;
		private AudioSource effectsSource;

		private void Awake()
		{
			instance = this;
		}

		/// <summary>
		/// Moves the sources onto the main camera, keeping what they were playing.
		/// </summary>
		public void RecreateSources()
		{
			BGSource = RecreateSource(BGSource);
			levelResultSource = RecreateSource(levelResultSource);
			effectsSource = RecreateSource(effectsSource);
		}

		/// <summary>
		/// Adds the new source to the object of Camera.main; a null old source gives a fresh
		/// default one, and a playing one restarts from the beginning.
		/// </summary>
		private AudioSource RecreateSource(AudioSource old)
		{
			AudioSource source = Camera.main.gameObject.AddComponent<AudioSource>();
			if (old)
			{
				source.clip = old.clip;
				source.loop = old.loop;
				if (old.isPlaying)
				{
					source.Play();
				}
				Destroy(old);
			}
			return source;
		}

		public void StopPlaying()
		{
			BGSource.Stop();
			levelResultSource.Stop();
		}

		public void PLayLevelBG()
		{
			BGSource.clip = levelBG;
			BGSource.loop = true;
			BGSource.Play();
		}

		public void ButtonClick()
		{
			effectsSource.PlayOneShot(buttonClick);
		}

		public void GearShift()
		{
			effectsSource.PlayOneShot(gearShift);
		}

		public void PlayLevelComplete()
		{
			levelResultSource.clip = levelComplete;
			levelResultSource.Play();
		}

		public void PlayLevelFailed()
		{
			levelResultSource.clip = levelFailed;
			levelResultSource.Play();
		}

		public void singleton()
		{
			// The first instance stays; a duplicate destroys its whole GameObject, with any other
			// components on it.
			if (instance == null)
			{ instance = this; }
			else { DestroyImmediate(this.gameObject); }
		}
	}
}
