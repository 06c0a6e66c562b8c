using System.Linq;
using UnityEngine;
using Xunit;
using static Studio;

/// <summary>The camera, the sound and the pause, played on the Photostudio scene.</summary>
public class ViewTests
{
    /// <summary>The wheel zooms within its limits on every camera; space brings the camera over the unit; a right-drag pans it.</summary>
    [Fact]
    public void WheelZoomsAndSpaceCentresCamera()
    {
        Play play = new Play("Photostudio");
        Camera main = Camera.main;
        Camera minimap = Play.Field.cameraMovement.synchronizedCameras[0];
        float[] sizes = new float[3];
        string[] turns = { "scroll 1", "scroll 1", "scroll -5" };
        for (int i = 0; i < 3; i++)
        {
            play.Do(turns[i]);
            sizes[i] = main.orthographicSize;
            Assert.Equal(sizes[i], minimap.orthographicSize);
        }
        Assert.Equal(new[] { 2f, 1f, 10f }, sizes);

        Vector3 over = Unit("Lionel").transform.position + new Vector3(-30, 30, 30);
        // Arranged: the camera looks elsewhere before space is pressed.
        Play.Field.cameraMovement.translateCameraTo(new Vector3(5, 0, 0));
        play.Do("wait 7\nkey space\nwait 0.2");
        Vector3 moving = main.transform.position;
        Assert.True(moving != over);
        play.Do("wait 3");
        Assert.True(main.transform.position == over);
        Assert.True(Vector3.Distance(moving, over) < Vector3.Distance(new Vector3(-25, 30, 30), over));

        // A right-drag one unit east moves the camera one unit west, once, while the button is held.
        play.Do("hover 3 3\ndrag 4 3");
        Assert.True(main.transform.position == over - new Vector3(1, 0, 0));
    }

    /// <summary>The music fades in from 0 to 1; a context-menu click plays clip 6.</summary>
    [Fact]
    public void MusicFadesInAndMenuClickSounds()
    {
        Play play = new Play("Photostudio");
        AudioSource source = Play.Field.audioController.audioSource;
        Assert.InRange(source.volume, 0f, 0.05f);
        play.Do("wait 1");
        Assert.InRange(source.volume, 0.45f, 0.55f);
        play.Do("wait 1.5");
        Assert.Equal(1f, source.volume);
        play.Do("wait 1");
        Assert.Equal(1f, source.volume);

        Assert.Empty(source.oneShots);
        play.Do("rclick\nbutton MoveButton");
        Assert.Single(source.oneShots);
        Assert.Same(Play.Field.audioController.audioClips[6], source.oneShots.Last());
    }

    /// <summary>While paused a tile click and a quick right-click change nothing; unpaused they work.</summary>
    [Fact]
    public void PauseIgnoresBattleInput()
    {
        try
        {
            Play play = new Play("Photostudio").Do("key escape\nclick 3 3\nwait 2\nrclick");
            BattleCharacter lionel = Unit("Lionel");
            Assert.True(PauseMenu.GameIsPaused);
            Assert.Same(Play.Tile(3, 6), lionel.position);
            Assert.Equal(BattleField.TurnState.Initial, Play.Field.currentState);
            Assert.False(Play.Field.ui.gameObject.activeInHierarchy);
            play.Do("key escape\nclick 3 3\nwait 2");
            Assert.False(PauseMenu.GameIsPaused);
            Assert.Same(Play.Tile(3, 3), lionel.position);
            play.Do("rclick");
            Assert.Same(Play.Tile(3, 6), lionel.position);
        }
        finally
        {
            PauseMenu.GameIsPaused = false;
        }
    }
}
