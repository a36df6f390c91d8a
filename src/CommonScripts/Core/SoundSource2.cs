/*
 * Plays clips through named channels shared by every SoundSource2. Each channel name gets one
 * AudioSource on a common GameObject, so starting a clip on a channel stops whatever that channel
 * was playing.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundSource2 : MonoBehaviour
{
    private static GameObject m_channelsObject;
    private static readonly Dictionary<string, AudioSource> m_channels = new Dictionary<string, AudioSource>();

    public AudioClip Clip;
    public string Channel = "Default";

    public void Play()
    {
        Play(Channel);
    }

    public void Play(string channel)
    {
        var source = GetChannel(channel);
        source.Stop();
        source.clip = Clip;
        source.Play();
    }

    private static AudioSource GetChannel(string channel)
    {
        // If the shared object is gone, its AudioSources are gone with it, so the cached map is
        // cleared before a new object is made.
        if (m_channelsObject == null)
        {
            m_channelsObject = new GameObject("Sound channels");
            m_channels.Clear();
        }

        AudioSource source;
        if (!m_channels.TryGetValue(channel, out source))
        {
            source = m_channelsObject.AddComponent<AudioSource>();
            m_channels.Add(channel, source);
        }

        return source;
    }
}
