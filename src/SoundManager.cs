using System.Collections;
using UnityEngine;

/// <summary>
/// Plays the BGM and the sound effects under Resources/Sound.
/// </summary>
public class SoundManager : MonoSingleton<SoundManager>
{
	private const string BGMName = "bgm_main";

	public bool isEnableSFX = true;

	private AudioSource bgmSource;
	private AudioSource sfxSource;

	void Awake()
	{
		bgmSource = gameObject.AddComponent<AudioSource>();
		bgmSource.clip = LoadClip(BGMName);
		bgmSource.loop = true;
		sfxSource = gameObject.AddComponent<AudioSource>();
	}

	private AudioClip LoadClip(string name)
	{
		return Resources.Load("Sound/" + name, typeof(AudioClip)) as AudioClip;
	}

	public bool IsPlayBGM()
	{
		return bgmSource.isPlaying;
	}

	public void SetEnableBGM(bool isEnable)
	{
		if (isEnable)
			bgmSource.Play();
		else
			bgmSource.Stop();
	}

	public void SetEnableSFX(bool isEnable)
	{
		isEnableSFX = isEnable;
		if (!isEnable)
			sfxSource.Stop();
	}

	/// <summary>
	/// Plays the effect after delay seconds where SFX is on; isLoop repeats it, isStopPrev stops the
	/// effect that plays before.
	/// </summary>
	public void PlaySFX(string name, float delay = 0f, bool isLoop = false, bool isStopPrev = false)
	{
		if (isEnableSFX)
			StartCoroutine(_playSFX(name, delay, isLoop, isStopPrev));
	}

	private IEnumerator _playSFX(string name, float delay, bool isLoop, bool isStopPrev)
	{
		if (delay > 0f)
			yield return new WaitForSeconds(delay);

		if (isStopPrev)
			sfxSource.Stop();

		if (isLoop)
		{
			sfxSource.clip = LoadClip(name);
			sfxSource.loop = true;
			sfxSource.Play();
		}
		else
		{
			sfxSource.PlayOneShot(LoadClip(name));
		}
	}
}
