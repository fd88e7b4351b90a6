/*
 * Plays the game's 2D sounds and music: one AudioSource per clip (a child named after it), at
 * the user's sound or music volume; nothing plays while that volume is 0.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour
{
	/// <summary>
	/// PlayRandom2D picks a clip by adding an offset to an enum value, so clips meant to be drawn
	/// together (such as fx_Bite1 to fx_Bite3) must stay adjacent and in order; a member inserted
	/// inside such a run changes what is played.
	/// </summary>
	public enum eSoundClip2D
	{
		fx_Bite1, fx_Bite2, fx_Bite3,
		fx_Failed1, fx_Failed2, fx_Failed3,
		fx_Frog1, fx_Frog2,
		fx_BallKick, fx_Boost, fx_CoinPickup, fx_ExtraLife, fx_GhostOn, fx_SlowMoOn, fx_SlowMoOut, fx_WallBreaking,
		fx_GamblingMachine, fx_SnakeWinNew, fx_SnakeHiss, fx_SnakeRattle, fx_Tap,
		mus_Menu,
		mus_Game_B, mus_Game_B2, mus_Game_B3, // Crazy and Soccer, by GameBalance.getNextMusicByDist
		mus_Game_Karsa_B1, mus_Game_Karsa_B2, mus_Game_Karsa_B3, // the other modes
	}

	public static SoundManager Instance;

	/// <summary>
	/// One AudioSource per clip, made on first use by getSource and never removed, so playing a
	/// clip again reuses and restarts the same source.
	/// </summary>
	private Dictionary<eSoundClip2D, AudioSource> sources = new Dictionary<eSoundClip2D, AudioSource>();
	/// <summary>
	/// Every source PlayMusic has started, each listed once, so StopParallelMusics can stop them
	/// all together.
	/// </summary>
	private List<AudioSource> musics = new List<AudioSource>();

	void Awake()
	{
		Instance = this;
	}

	private AudioSource getSource( eSoundClip2D clip )
	{
		AudioSource src;
		if( sources.TryGetValue( clip, out src ) == false )
		{
			GameObject go = new GameObject( clip.ToString() );
			go.transform.parent = transform;
			src = go.AddComponent<AudioSource>();
			sources[clip] = src;
		}
		return src;
	}

	public AudioSource Play2DWithAudio( eSoundClip2D clip, float vol = 1 )
	{
		AudioSource src = getSource( clip );
		// vol scales the user's sound volume, so 0.5 with a SoundVolume of 0.8 gives 0.4; the
		// volume is set even when sound is off, so the returned source still carries it.
		src.volume = User.Instance.SoundVolume * vol;
		if( User.Instance.SoundEnabled == true )
		{
			src.Play();
		}
		return src;
	}

	public void Play2D( eSoundClip2D clip, float vol = 1 )
	{
		Play2DWithAudio( clip, vol );
	}

	// one of count clips in a row, starting with first
	public void PlayRandom2D( eSoundClip2D first, int count )
	{
		// Random.Range with ints excludes its maximum, so a count of 3 from fx_Bite1 gives
		// fx_Bite1, fx_Bite2 or fx_Bite3.
		Play2D( first + Random.Range( 0, count ) );
	}

	public AudioSource PlayMusic( eSoundClip2D clip )
	{
		AudioSource src = getSource( clip );
		src.loop = true;
		src.volume = User.Instance.MusicVolume;
		if( User.Instance.MusicEnabled == true )
		{
			src.Play();
		}
		if( musics.Contains( src ) == false )
		{
			musics.Add( src );
		}
		return src;
	}

	public void ChangeTrackByFade( AudioSource from, AudioSource to )
	{
		// With no from track, or the same track on both sides, nothing fades, and to keeps the
		// volume PlayMusic gave it.
		if( from != null && from != to )
		{
			StartCoroutine( fade( from, to ) );
		}
	}

	private IEnumerator fade( AudioSource from, AudioSource to )
	{
		float vol = User.Instance.MusicVolume;
		// t grows by scaled frame time, so the crossfade takes about one second of game time; with
		// a volume of 0.8, at t 0.25 from is at 0.6 and to is at 0.2.
		for( float t = 0; t < 1; t += Time.deltaTime )
		{
			from.volume = vol * ( 1 - t );
			to.volume = vol * t;
			yield return null;
		}
		from.Stop();
		to.volume = vol;
	}

	public void StopParallelMusics()
	{
		// A fade still running would go on changing volumes and stop its from track later, so it
		// is cancelled first.
		StopAllCoroutines();
		foreach( AudioSource src in musics )
		{
			src.Stop();
		}
	}

	public void resetParallelMusic()
	{
		StopParallelMusics();
		// Only the list is emptied; the sources stay in the clip dictionary, and the next
		// PlayMusic adds them back.
		musics.Clear();
	}
}
