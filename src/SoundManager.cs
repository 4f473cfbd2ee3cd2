/*
 * Plays scene audio on the main camera: a background track chosen in rotation, and short one-shot
 * clips on temporary sources.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {
	public AudioClip[] dayBackgroundClips;
	public AudioClip[] nightBackgroundClips;

	public AudioClip battleStartClip;
	public AudioClip winClip;
	public AudioClip loseClip;

	void Start () {}

	private void PlayTempSource (AudioClip clip) {
		AudioSource source = GetAudioSource(clip);
		source.Play();
		// Removing the component after the clip's length keeps one-shot sources from piling up on
		// the camera.
		Destroy(source, source.clip.length);
	}

	private AudioSource GetAudioSource (AudioClip clip) {
		AudioSource src = Camera.main.gameObject.AddComponent<AudioSource>();
		src.clip = clip;
		src.playOnAwake = false;
		src.rolloffMode = AudioRolloffMode.Linear;
		src.loop = false;
		src.volume = 0.75f;

		return src;
	}

	public void PlayBackgroundSound (bool isDay) 
	{
		AudioClip clip = null;
		// The index stored in the controller names the clip to play now and is then advanced for
		// next time; example: with three day clips and a stored 2, clip 2 plays and 0 is saved.
		int bgSoundIndex = 0;
		if (isDay) {
			bgSoundIndex = Controller.GetDayBackgroundSoundValue();
			clip = dayBackgroundClips[bgSoundIndex];
			bgSoundIndex++;

			if (bgSoundIndex >= dayBackgroundClips.Length) {
				bgSoundIndex = 0;
			}

			Controller.SetDayBackgroundSoundValue(bgSoundIndex);
		} else {
			bgSoundIndex = Controller.GetNightBackgroundSoundValue();
			clip = nightBackgroundClips[bgSoundIndex];
			bgSoundIndex++;

			if (bgSoundIndex >= nightBackgroundClips.Length) {
				bgSoundIndex = 0;
			}

			Controller.SetNightBackgroundSoundValue(bgSoundIndex);
		}

		// Uses the camera's existing AudioSource, replacing whatever it was playing.
		Camera.main.audio.clip = clip;
		Camera.main.audio.Play();
	}

	public void PlayBattleStartSound ()
	{
		PlayTempSource(battleStartClip);
	}

	public void PlayWinSound ()
	{
		PlayTempSource(winClip);
	}

	public void PlayLoseSound ()
	{
		PlayTempSource(loseClip);
	}
}
