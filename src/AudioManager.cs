/*
 * Plays per-room music, looping ambience and randomly timed one-shot ambient sounds. It does this
 * through three AudioSources created on this object at wake-up. Start plays the default room
 * audio, and later PlayRoomAudio calls switch rooms. Each switch crossfades music and ambience
 * through Fade and restarts a coroutine that triggers the extra sounds. All of these read
 * _currentRoomAudio, the room most recently applied.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class AudioManager : MonoBehaviour
{

    [SerializeField]
    private RoomAudioData _defaultRoomAudio;
    private AudioSource _ambient;
    private AudioSource _ambientAddition;
    private AudioSource _music;
    [SerializeField]
    private float _musicFadeDuration = 1;
    [SerializeField]
    private float _ambientFadeDuration = 1;

    [SerializeField]
    private RoomAudioData _currentRoomAudio;
    private Coroutine _randomAmbientAdditionsCoroutine;

    /// <summary>
    /// Music and ambience loop, but the addition source does not, so its isPlaying turns false once
    /// each one-shot clip ends.
    /// </summary>
    private void Awake()
    {
        _ambient = gameObject.AddComponent<AudioSource>();
        _ambient.loop = true;

        _music = gameObject.AddComponent<AudioSource>();
        _music.loop = true;

        _ambientAddition = gameObject.AddComponent<AudioSource>();
    }

    private void Start()
    {
        PlayDefaultRoomAudio();
    }

    public void PlayDefaultRoomAudio()
    {
        PlayRoomAudio(_defaultRoomAudio);
    }

    public void PlayRoomAudio(RoomAudioData roomAudio)
    {
        // A repeat request for the room already playing returns early, so its tracks are not faded
        // or restarted.
        if (roomAudio == null || _currentRoomAudio == roomAudio)
        {
            return;
        }

        _currentRoomAudio = roomAudio;

        if (_randomAmbientAdditionsCoroutine != null)
        {
            StopCoroutine(_randomAmbientAdditionsCoroutine);
            _randomAmbientAdditionsCoroutine = null;

            // In a save room, any one-shot still sounding is faded to silence and stopped. This
            // only happens when an additions coroutine had been running.
            if (roomAudio.IsSaveRoom)
            {
                Fade(_ambientAddition, 1);
            }
        }

        Fade(_music, _musicFadeDuration, roomAudio.Music);
        Fade(_ambient, _ambientFadeDuration, roomAudio.Ambient);

        if (roomAudio.AmbientAdditions.Length > 0)
        {
            _randomAmbientAdditionsCoroutine = StartCoroutine(PlayAmbientAddition(roomAudio.MinSecondsBetweenAmbientAddition, roomAudio.MaxSecondsBetweenAmbientAddition));
        }
    }

    /// <summary>
    /// The int overload of Random.Range excludes its maximum, so min 5 and max 10 wait 5 to 9 whole
    /// seconds. When a wait ends while a clip is still playing, that turn is skipped rather than
    /// queued.
    /// </summary>
    IEnumerator PlayAmbientAddition(int minDelay, int maxDelay)
    {
        while (true)
        {
            yield return new WaitForSeconds(UnityEngine.Random.Range(minDelay, maxDelay));

            if (!_ambientAddition.isPlaying)
            {
                _ambientAddition.clip = PickRandomAmbientAddition();
                _ambientAddition.volume = UnityEngine.Random.Range(_currentRoomAudio.MinAmbientAdditionVolume, _currentRoomAudio.MaxAmbientAdditionVolume);
                _ambientAddition.Play();
            }
        }
    }

    private AudioClip PickRandomAmbientAddition()
    {
        var index = UnityEngine.Random.Range(0, _currentRoomAudio.AmbientAdditions.Length);
        return _currentRoomAudio.AmbientAdditions[index];
    }

    /// <summary>
    /// A call that names the clip already playing does nothing. Otherwise a playing source fades to
    /// zero over fadeDuration, then either stops or swaps clips and fades back to full over the
    /// same time. With duration 1, a swap takes about 2 seconds. A silent source switches instantly
    /// at volume 1, and a null clip means stop.
    /// </summary>
    private static void Fade(AudioSource source, float fadeDuration, AudioClip audioClip = null)
    {
        if (source.isPlaying)
        {
            if (source.clip == audioClip)
            {
                return;
            }

            source.DOFade(0, fadeDuration).OnComplete(() =>
            {
                if (audioClip == null)
                {
                    source.Stop();
                }
                else
                {
                    source.clip = audioClip;
                    source.Play();
                    // The fade-in starts from the zero volume left by the fade-out.
                    source.DOFade(1, fadeDuration);
                }
            });
        }
        else
        {
            if (audioClip == null)
            {
                source.Stop();
            }
            else
            {
                source.clip = audioClip;
                source.volume = 1;
                source.Play();
            }
        }
    }
}
