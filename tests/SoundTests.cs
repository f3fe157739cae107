/*
 * Drives SoundManager and BaseSettings. Settings are read, saved and pushed into the manager's
 * volumes. Voice plays from raw bytes or a clip and calls back at its end or stop. Background
 * music fades between clips built from generated bundles. Pooled sound effects have a clip cache,
 * mute, pause and a limit on players. Dispose turns music, sound and voice back on, because tests
 * switch them off through static settings.
 */
using System.IO;
using System.IO.Compression;
using UnityEngine;
using Xunit;

public class SoundTests : EngineTest
{
    public override void Dispose()
    {
        BaseSettings.musicEnabled = BaseSettings.soundEnabled = BaseSettings.voiceEnabled = true;
        base.Dispose();
    }

    // A bundle under the streaming assets holding a 16-bit mono WAV of the given length at 1 kHz.
    void Bundle(string url, float seconds)
    {
        string path = Path.Combine(Application.streamingAssetsPath, url);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        // Each sample takes 2 bytes, so 0.5 s gives 500 samples and 1000 data bytes.
        int samples = (int)(seconds * 1000), size = samples * 2;
        MemoryStream wav = new MemoryStream();
        BinaryWriter w = new BinaryWriter(wav);
        // The RIFF size counts the 36 header bytes after it plus the data.
        w.Write("RIFF".ToCharArray()); w.Write(36 + size); w.Write("WAVEfmt ".ToCharArray());
        // These fields form a PCM format chunk: mono, 1000 samples per second, 2000 bytes per
        // second, 2-byte blocks and 16 bits per sample.
        w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(1000); w.Write(2000); w.Write((short)2); w.Write((short)16);
        w.Write("data".ToCharArray()); w.Write(size); w.Write(new byte[size]);
        using (ZipArchive zip = ZipFile.Open(path, ZipArchiveMode.Create))
        using (Stream entry = zip.CreateEntry(Path.GetFileNameWithoutExtension(url) + ".wav").Open())
        {
            entry.Write(wav.ToArray());
        }
    }

    static AudioSource Source(string child)
    {
        // The manager keeps its players as named children, such as "Sound" for voice and
        // "BackMusic" for music.
        return SoundManager.Instance.transform.Find(child).GetComponent<AudioSource>();
    }

    [Fact]
    public void SettingsAreReadSavedAndReachTheEngine()
    {
        BaseSettings.InitBaseSettings(1);
        Assert.True(BaseSettings.musicEnabled && BaseSettings.soundEnabled && BaseSettings.voiceEnabled);
        // With nothing saved yet, level 1 is expected to give music 0.4 and sound 0.6.
        Assert.Equal(0.4f, SoundManager.Instance.MusicVolume);
        Assert.Equal(0.6f, SoundManager.Instance.SoundVolume);

        BaseSettings.musicEnabled = false;
        BaseSettings.soundVolume = 0.2f;
        BaseSettings.SaveBaseSettings(1);
        BaseSettings.musicEnabled = true;
        Application.SetDataPath(dataDir);
        // Reading the saved level 1 again must undo the in-memory musicEnabled change and bring
        // back the saved 0.2 volume.
        BaseSettings.InitBaseSettings(1);
        Assert.False(BaseSettings.musicEnabled);
        Assert.Equal(0.2f, SoundManager.Instance.SoundVolume);
        Assert.Equal(SystemInfo.systemMemorySize, BaseSettings.GetTotalMemory());
        // The memory query is expected to leave a java.io.FileReader line in the log.
        Assert.True(Logged("java.io.FileReader"));
    }

    [Fact]
    public void VoiceFromBytesPlaysForItsLength()
    {
        byte[] pcm = new byte[8000];
        // The bytes are read as 16-bit little-endian samples, so the first sample is 0x4000, which
        // gives 0.5.
        pcm[1] = 0x40;
        SoundManager.Instance.PlayVoice(pcm, 0.8f);
        AudioSource voice = Source("Sound");
        float[] first = new float[1];
        voice.clip.GetData(first, 0);
        Assert.Equal(0.5f, first[0]);
        // 8000 bytes make 4000 samples, and a length of 0.5 s means they are played at 8000 Hz.
        Assert.Equal(0.5f, voice.clip.length);
        Assert.Equal(0.8f, voice.volume);
        Assert.True(SoundManager.Instance.isVoicePlaying);
        // 12 frames of 0.05 s add up to 0.6 s, longer than the clip, so playback has ended.
        Frames(12, 0.05f);
        Assert.False(SoundManager.Instance.isVoicePlaying);
    }

    [Fact]
    public void VoiceCallsBackAtItsEndOrStopAndListenerMoves()
    {
        int ends = 0;
        AudioClip clip = AudioClip.Create("v", 4000, 1, 8000, false);
        SoundManager.Instance.PlayVoice(clip, 1f, () => ends++);
        // The clip lasts 0.5 s, so 0.25 s in, no callback has run; after 0.55 s, it has run
        // exactly once.
        Frames(5, 0.05f);
        Assert.Equal(0, ends);
        Frames(6, 0.05f);
        Assert.Equal(1, ends);

        SoundManager.Instance.PlayVoice(clip, 1f, () => ends++);
        Frames(1);
        // Stopping is expected to end playback at once and run the callback on the next frame.
        SoundManager.Instance.StopVoice();
        Assert.False(SoundManager.Instance.isVoicePlaying);
        Frames(1);
        Assert.Equal(2, ends);

        AudioListener home = SoundManager.Instance.GetComponent<AudioListener>();
        GameObject actor = new GameObject("actor");
        // Only one listener is enabled at a time, and attaching null hands listening back to the
        // manager.
        SoundManager.Instance.AttachAudioListener(actor);
        Assert.True(actor.GetComponent<AudioListener>().enabled);
        Assert.False(home.enabled);
        SoundManager.Instance.AttachAudioListener(null);
        Assert.False(actor.GetComponent<AudioListener>().enabled);
        Assert.True(home.enabled);
    }

    [Fact]
    public void MusicFadesInSwitchesAndStops()
    {
        Bundle("sounds/music/a.ab", 10f);
        Bundle("sounds/music/b.ab", 10f);
        SoundManager sound = SoundManager.Instance;
        AudioSource music = Source("BackMusic");
        sound.MusicVolume = 0.5f;
        sound.PlayMusic("a");
        // Until uses small 0.01 s steps, so the fade has barely started when the clip appears.
        Until(() => music.clip != null, 0.01f);
        Frames(5, 0.1f);
        Assert.Equal("a", music.clip.name);
        Assert.True(music.isPlaying && music.loop);
        // After 0.5 s the volume is near half of 0.5, and after 6 more frames it reaches the full
        // 0.5, a fade-in of about one second.
        Assert.Equal(0.25f, music.volume, 2);
        Frames(6, 0.1f);
        Assert.Equal(0.5f, music.volume);

        sound.PlayMusic("b");
        Until(() => music.volume < 0.5f, 0.01f);
        Frames(10, 0.1f);
        // The old clip first fades out and is still playing here; b only takes over after the
        // fade, and then fades up to the full volume.
        Assert.Equal("a", music.clip.name);
        Assert.Equal(0.25f, music.volume, 1);
        Frames(22, 0.1f);
        Assert.Equal("b", music.clip.name);
        Assert.Equal(0.5f, music.volume);

        sound.MusicVolume = 0.2f;
        sound.MuteMusic = true;
        Frames(1);
        // Muting keeps the volume value and sets the source's mute flag instead.
        Assert.Equal(0.2f, music.volume);
        Assert.True(music.mute);
        sound.MuteMusic = false;
        sound.StopMusic(true);
        Frames(5, 0.1f);
        Assert.True(music.isPlaying);
        Frames(6, 0.1f);
        // A stop with fading keeps playing through the fade, then stops and clears the clip.
        Assert.False(music.isPlaying);
        Assert.Null(music.clip);
    }

    [Fact]
    public void MusicAskedForWhileOffOrPausedPlaysOnceItMay()
    {
        Bundle("sounds/music/a.ab", 10f);
        Bundle("sounds/music/b.ab", 10f);
        Bundle("sounds/music/c.ab", 10f);
        SoundManager sound = SoundManager.Instance;
        AudioSource music = Source("BackMusic");
        sound.MusicVolume = 0.5f;
        sound.PlayMusic("a");
        Until(() => music.clip != null, 0.01f);
        BaseSettings.musicEnabled = false;
        // This request is made while music is off, and the following request for b must still be
        // played once music is on.
        sound.PlayMusic("a");
        BaseSettings.musicEnabled = true;
        sound.PlayMusic("b");
        Until(() => music.clip.name == "b", 0.1f);
        Frames(11, 0.1f);

        sound.PauseAudio();
        sound.ResumeAudio();
        Frames(5, 0.1f);
        Assert.Equal("b", music.clip.name);
        Assert.Equal(0.5f, music.volume);

        sound.LoadSound("sounds/music/c.ab", null);
        Until(() => sound.GetAudioClip("sounds/music/c.ab") != null, 0.01f);
        sound.PauseAudio();
        // A request made while paused is expected to take effect after ResumeAudio.
        sound.PlayMusic("c");
        sound.ResumeAudio();
        Until(() => music.clip.name == "c", 0.1f);
    }

    [Fact]
    public void SoundFromAMissingBundleFreesItsPlayer()
    {
        SoundManager sound = SoundManager.Instance;
        SoundAudio missing = sound.PlaySound("missing");
        // A bundle that fails to load disables its player, and the next PlaySound reuses that same
        // SoundAudio.
        Until(() => !missing.soundSource.enabled, 0.01f);
        Assert.Same(missing, sound.PlaySound("missing"));
    }

    [Fact]
    public void SoundsPlayPooledCachedAndPaused()
    {
        Bundle("sounds/hit.ab", 0.5f);
        SoundManager sound = SoundManager.Instance;
        sound.SoundVolume = 0.5f;
        SoundAudio first = sound.PlaySound("hit");
        Until(() => first.soundSource.isPlaying, 0.01f);
        Assert.Equal(0.5f, first.soundSource.volume);

        // With the bundle file gone, the second play can only come from the cached clip.
        File.Delete(Path.Combine(Application.streamingAssetsPath, "sounds/hit.ab"));
        SoundAudio second = sound.PlaySound("hit");
        Assert.Same(first.soundSource.clip, second.soundSource.clip);
        sound.SoundVolume = 0.3f;
        sound.MuteSound = true;
        Frames(1);
        Assert.Equal(0.3f, first.soundSource.volume);
        Assert.True(second.soundSource.mute);
        // PlaySound returns null while sound is muted.
        Assert.Null(sound.PlaySound("hit"));
        sound.MuteSound = false;

        for (int i = 0; i < 8; i++)
        {
            Assert.NotNull(sound.PlaySound("hit"));
        }
        // Eight more plays succeed and the next returns null, so the number of players is limited.
        Assert.Null(sound.PlaySound("hit"));
        Frames(12, 0.05f);
        // The 0.5 s clip has ended after 0.6 s, so the first player is disabled and reused below.
        Assert.False(first.soundSource.enabled);
        Assert.Same(first, sound.PlaySound("hit"));

        sound.PlayVoice(AudioClip.Create("v", 8000, 1, 8000, false), 1f);
        sound.PauseAudio();
        // Pausing mutes effects, music and voice together, and blocks new sounds until
        // ResumeAudio.
        Assert.True(first.soundSource.mute && Source("BackMusic").mute && Source("Sound").mute);
        Assert.Null(sound.PlaySound("hit"));
        sound.ResumeAudio();
        Assert.False(first.soundSource.mute || Source("BackMusic").mute || Source("Sound").mute);

        sound.ReleaseSounds();
        // ReleaseSounds empties the clip cache.
        Assert.Null(sound.GetAudioClip("sounds/hit.ab"));
    }
}
