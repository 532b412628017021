using UnityEngine;

public static class AudioPlayer
{
    private static AudioSource _source;

    /// <summary>
    /// Plays sound name once; a name that no bundle holds plays nothing.
    /// </summary>
    public static void PlayEffect(string name)
    {
        var clip = ResourceManager.GetResource(name, ResMap.GetBundleName(name, EResType.AudioClip)) as AudioClip;
        if (clip == null) return;
        if (_source == null)
        {
            _source = new GameObject("AudioPlayer").AddComponent<AudioSource>();
        }
        _source.PlayOneShot(clip);
    }
}
