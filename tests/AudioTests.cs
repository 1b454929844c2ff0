/*
 * Checks AudioManager and playAudio inside the test host. Each test builds a manager holding four
 * sounds, with Perro listed twice, then steps frames through Host and reads AudioStatus, the
 * sources' isPlaying flags or the count of logged plays. The object name passed to Manager decides
 * which manager playAudio is expected to use: the one named AudioManager (Gameplay Menu) or one on
 * its own object.
 */
using UnityEngine;
using Xunit;

public class AudioTests : World
{
    static AudioManager Manager(string name)
    {
        AudioManager audio = null;
        Host.Build(() =>
        {
            // Perro is listed twice so the duplicate-name rule can be checked: the entries sit at
            // index 2 and index 3.
            Sound[] sounds = { Som("Chuva"), Som("Menu"), Som("Perro"), Som("Perro") };
            audio = new GameObject(name).AddComponent<AudioManager>().Set("sounds", sounds);
        });
        return audio;
    }

    static Sound Som(string name) { return new Sound { name = name, clip = new AudioClip { name = name }, volume = 1, pitch = 1 }; }

    [Fact]
    public void StartPlaysRainAndMenuMusic()
    {
        AudioManager audio = Manager("AudioManager (Gameplay Menu)");
        // Right after the build there are already four sources, one for each entry including the
        // duplicate, but nothing plays until the first frame.
        Assert.Equal(4, audio.GetComponents<AudioSource>().Length);
        Assert.False(audio.AudioStatus("Chuva"));
        // Chuva and Menu start on the first frame, while Perro stays silent until asked for.
        Host.Frames(1);
        Assert.True(audio.AudioStatus("Chuva"));
        Assert.True(audio.AudioStatus("Menu"));
        Assert.False(audio.AudioStatus("Perro"));
    }

    [Fact]
    public void PlayPauseStopByNameAndUnknownNamesIgnored()
    {
        AudioManager audio = Manager("AudioManager (Gameplay Menu)");
        audio.Play("Perro");
        Assert.True(audio.AudioStatus("Perro"));
        audio.Pause("Perro");
        Assert.False(audio.AudioStatus("Perro"));
        audio.Play("Perro");
        audio.Stop("Perro");
        Assert.False(audio.AudioStatus("Perro"));
        // A name with no Sound is ignored by Play, Pause and Stop, throws nothing and reports
        // false.
        audio.Play("Nada");
        audio.Pause("Nada");
        audio.Stop("Nada");
        Assert.False(audio.AudioStatus("Nada"));
        // On duplicate names the first entry wins.
        audio.Play("Perro");
        Assert.True(audio.sounds[2].source.isPlaying);
        Assert.False(audio.sounds[3].source.isPlaying);
    }

    [Fact]
    public void PlayAudioRestartsTheClipThroughTheMenuAudioManager()
    {
        AudioManager audio = Manager("AudioManager (Gameplay Menu)");
        playAudio player = null;
        Host.Build(() => player = new GameObject("Centro").AddComponent<playAudio>());
        // One frame lets the new playAudio start before PlayAudio is called.
        Host.Frames(1);
        player.PlayAudio("Perro");
        player.PlayAudio("Perro");
        // Two calls log two plays of Perro, so a repeated call restarts the clip instead of being
        // skipped.
        Assert.Equal(2, Count("play Perro"));
        Assert.True(audio.AudioStatus("Perro"));
    }

    [Fact]
    public void PlayAudioPrefersItsOwnAudioManager()
    {
        AudioManager menu = Manager("AudioManager (Gameplay Menu)");
        AudioManager own = Manager("Proprio");
        playAudio player = null;
        Host.Build(() => player = own.gameObject.AddComponent<playAudio>());
        Host.Frames(1);
        player.PlayAudio("Perro");
        // With a manager on its own object, playAudio uses that one and the menu manager's Perro
        // stays silent.
        Assert.True(own.AudioStatus("Perro"));
        Assert.False(menu.AudioStatus("Perro"));
    }
}
