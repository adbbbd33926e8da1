// Each part of the room, played through the start's own scenes and commands, then the rules that
// they rest on.
using System;
using System.IO;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class EscapeRoomTests
{
    private readonly EscapeRoomHost host = new EscapeRoomHost();

    /// <summary>
    /// Throws if the name is not in the current scene or the object has no text, so a test fails
    /// loudly rather than comparing against null.
    /// </summary>
    private string Text(string name) { return host.objects[name].GetComponent<TextMeshProUGUI>().text; }

    private bool Active(string name) { return host.objects[name].activeSelf; }

    /// <summary>
    /// Console.Out is restored in finally even if the action throws. Debug.Log writes to the
    /// console too, so the speaker lines are captured as well.
    /// </summary>
    private static string Output(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    private string Run(params string[] commands)
    {
        return Output(() => Array.ForEach(commands, host.Command));
    }

    private static void AssertNear(Vector3 expected, Vector3 actual)
    {
        Assert.Equal(expected.x, actual.x, 0.001f);
        Assert.Equal(expected.y, actual.y, 0.001f);
        Assert.Equal(expected.z, actual.z, 0.001f);
    }

    [Fact]
    public void Notepad_shows_story_tasks_slots_and_time_refreshed_each_second()
    {
        // 65 s is 4160 frames of 1/64 s, so the clock reads 01:05.
        Run("wait 65");
        string notepad = Text("notepad");
        Assert.StartsWith("I woke up in this room", notepad);
        Assert.Contains("1. Find the 4-digit code\n2. Open the safe in the corner\n3. Use the key to escape", notepad);
        Assert.Contains("Code: [ _ ] [ _ ] [ _ ] [ _ ]", notepad);
        Assert.Contains("<b>TIME:</b> <color=#FFA500>01:05</color>", notepad);
        // Another 32 frames bring the time to 65.5 s, still within the same second, so the shown
        // time must not change.
        Run("wait 0.5");
        Assert.Contains("01:05", Text("notepad"));
    }

    [Fact]
    public void Notepad_shows_only_while_the_tablet_is_held()
    {
        // A single frame runs Start for every script, so this checks the notepad as the room
        // begins, before any grab.
        Run("look");
        Assert.False(Active("notepad"));
        Run("grab tablet");
        Assert.True(Active("notepad"));
        Run("release tablet");
        Assert.False(Active("notepad"));
    }

    [Fact]
    public void Lifting_the_hat_finds_digit_1()
    {
        Run("lift hat");
        Assert.Contains("Code: [ 5 ] [ _ ] [ _ ] [ _ ]", Text("notepad"));
    }

    [Fact]
    public void Wearing_the_hat_is_logged()
    {
        Assert.Contains("Hat put on head: hat", Run("wear hat"));
    }

    [Fact]
    public void Phone_rings_from_the_start_and_its_first_grab_finds_digit_2()
    {
        // One frame starts the ringing, before the grab stops it.
        Run("look");
        AudioSource phone = host.objects["phone"].GetComponent<AudioSource>();
        Assert.True(phone.isPlaying);
        Assert.Equal("2", Text("phone screen"));
        Assert.Contains("plays 'beep' once", Run("grab phone"));
        Assert.False(phone.isPlaying);
        Assert.Contains("Code: [ _ ] [ 2 ] [ _ ] [ _ ]", Text("notepad"));
    }

    [Fact]
    public void PhoneDigit_called_by_a_scene_event_finds_digit_2_once()
    {
        // This object is made outside the builder, so it is not in host.objects, but it stays in
        // the scene until the next load; the `look` frame runs its Start.
        PhoneDigit phone = new GameObject("phone digit").AddComponent<PhoneDigit>();
        Run("look");
        string log = Output(() =>
        {
            phone.ActivatePhoneDigit();
            phone.ActivatePhoneDigit();
        });
        // Two calls, one message: the second call must find digit 2 already counted.
        Assert.Single(Regex.Matches(log, "Digit 2 found!"));
        Assert.Contains("[ 2 ]", Text("notepad"));
    }

    [Fact]
    public void Picking_up_the_paper_finds_digit_3()
    {
        Run("grab paper");
        Assert.Contains("Code: [ _ ] [ _ ] [ 8 ] [ _ ]", Text("notepad"));
    }

    [Fact]
    public void Gamepad_boots_the_console_and_the_tv_shows_digit_4_after_the_intro()
    {
        Run("activate gamepad");
        Assert.False(Active("tv"));
        // 192 frames make exactly 3.0 s, the length of the intro clip set in BuildRoom.
        Run("wait 3");
        Assert.True(Active("tv"));
        Assert.Equal("0", Text("tv"));
        Assert.Contains("Code: [ _ ] [ _ ] [ _ ] [ 0 ]", Text("notepad"));
    }

    [Fact]
    public void Right_code_opens_the_safe_door_and_shows_the_key()
    {
        Assert.False(Active("key"));
        // The code 1 2 3 4, then a second for the door to swing. A forward of (1, 0, 0) is the
        // hinge's starting forward (0, 0, 1) turned 90° about y.
        Run("press 1", "press 2", "press 3", "press 4", "wait 1");
        Assert.True(Active("key"));
        AssertNear(new Vector3(1f, 0f, 0f), host.objects["safe hinge"].transform.forward);
    }

    [Fact]
    public void Key_opens_the_exit_door_saves_the_time_and_loads_VictoryScene()
    {
        // The four presses and the key event add only five frames (about 0.08 s) to the 2 s wait,
        // so the saved time is 00:02.
        Run("wait 2", "press 1", "press 2", "press 3", "press 4", "key door");
        Assert.True(Active("win"));
        Assert.Equal("Your Time: <color=#FFA500>00:02</color>", Text("win"));
        Assert.Equal("00:02", PlayerPrefs.GetString("EscapeRoom_FinalTime", null));
        Run("wait 0.5");
        // A forward of (-1, 0, 0) means the door leaf has turned 90° the other way about y.
        AssertNear(new Vector3(-1f, 0f, 0f), host.objects["exit door leaf"].transform.forward);
        Run("wait 2.5");
        Assert.Equal("VictoryScene", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void Victory_shows_the_saved_time_and_its_buttons_play_again_and_exit()
    {
        // The final wait 3 lets the scene change to VictoryScene before the look.
        Run("wait 2", "press 1", "press 2", "press 3", "press 4", "key door", "wait 3");
        Assert.Contains("[victory canvas] Tavs laiks: <color=#FFA500>00:02</color>", Run("look"));
        // Exit only raises the quit flag; commands still run afterwards, so play again can then be
        // tested.
        Run("exit");
        Assert.True(StandIn.HasQuit);
        Run("play again");
        Assert.Equal("IxtenorRoom", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void Pause_button_freezes_time_and_shows_the_menu_in_front_of_the_camera()
    {
        // While the time scale is 0, the 5 s wait adds nothing to the clock, which is checked
        // below as still 00:02.
        Run("wait 2", "pause", "wait 5");
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Active("pause canvas"));
        Transform menu = host.objects["pause canvas"].transform;
        AssertNear(new Vector3(0f, 1.6f, 2f), menu.position);
        // LookAt and the 180° turn leave the canvas's forward pointing away from the viewer, as a UI faces.
        AssertNear(new Vector3(0f, 0f, 1f), menu.forward);
        Assert.Equal("00:02", EscapeRoomManager.Instance.GetFormattedTime());
        Run("pause");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Active("pause canvas"));
        // Once resumed, the extra second counts, bringing the clock to 00:03.
        Run("pause", "resume", "wait 1");
        Assert.Equal("00:03", EscapeRoomManager.Instance.GetFormattedTime());
        Run("quit");
        Assert.True(StandIn.HasQuit);
    }

    [Fact]
    public void Playlist_plays_its_tracks_in_turn_and_wraps_to_the_first()
    {
        AudioSource music = host.objects["music"].GetComponent<AudioSource>();
        Run("look");
        Assert.Equal("track 1", music.clip.name);
        // Audio advances by the unscaled frame time, so 21 s ends the 20 s first track.
        Run("wait 21");
        Assert.Equal("track 2", music.clip.name);
        // 76 s in all passes the three tracks' 75 s, so the playlist wraps to the first track.
        Run("wait 55");
        Assert.Equal("track 1", music.clip.name);
    }

    [Fact]
    public void Wrong_code_clears_the_input_with_the_error_sound_and_the_right_one_then_opens()
    {
        // The digits 2 1 3 4 are wrong only in their order, which is enough for the error sound
        // and a locked safe.
        Assert.Contains("plays 'error' once", Run("press 2", "press 1", "press 3", "press 4"));
        Assert.False(Active("key"));
        Assert.Contains("The key is still locked in the safe.", Run("key door"));
        Run("press 1", "press 2", "press 3", "press 4");
        Assert.True(Active("key"));
    }

    [Fact]
    public void Each_digit_counts_once_however_often_its_clue_is_used()
    {
        // Each `wait 4` outlasts the 3 s intro, so every gamepad activation has had time to boot
        // the console and show its digit.
        string output = Run("lift hat", "lift hat", "grab phone", "release phone", "grab phone", "grab paper", "grab paper", "activate gamepad", "activate gamepad", "wait 4", "activate gamepad", "wait 4");
        for (int digit = 1; digit <= 4; digit++)
        {
            Assert.Single(Regex.Matches(output, $"Digit {digit} found!"));
        }
        Assert.Single(Regex.Matches(output, "plays 'beep' once"));
        Assert.Contains("Code: [ 5 ] [ 2 ] [ 8 ] [ 0 ]", Text("notepad"));
    }

    [Fact]
    public void Colliders_without_the_right_tag_are_ignored()
    {
        Run("look");
        Collider key = host.objects["key"].GetComponent<Collider>();
        string output = Output(() =>
        {
            // A key collider in the hat's triggers and the hat's collider at the door must print
            // nothing and change nothing.
            host.objects["coat rack"].SendMessage("OnTriggerExit", key);
            host.objects["head"].SendMessage("OnTriggerEnter", key);
            host.objects["exit door"].SendMessage("OnTriggerEnter", host.objects["hat"].GetComponent<Collider>());
        });
        Assert.Equal("", output);
        Assert.Contains("Code: [ _ ]", Text("notepad"));
        Assert.False(Active("win"));
    }

    [Fact]
    public void Restart_and_play_again_make_the_new_rooms_manager_the_Instance()
    {
        Run("lift hat");
        EscapeRoomManager first = EscapeRoomManager.Instance;
        // The restart loads a new room, and wait 1 lets its clock start over at 00:01.
        Run("restart", "wait 1");
        Assert.NotSame(first, EscapeRoomManager.Instance);
        Assert.Same(host.objects["manager"].GetComponent<EscapeRoomManager>(), EscapeRoomManager.Instance);
        Assert.Contains("Code: [ _ ]", Text("notepad"));
        Assert.Contains("00:01", Text("notepad"));
        Run("press 1", "press 2", "press 3", "press 4", "key door", "wait 3", "play again", "lift hat");
        Assert.Same(host.objects["manager"].GetComponent<EscapeRoomManager>(), EscapeRoomManager.Instance);
        Assert.Contains("Code: [ 5 ]", Text("notepad"));
    }

    [Fact]
    public void Victory_falls_back_to_00_00_when_no_time_was_saved()
    {
        // LoadScene only marks the scene as pending, so the first look frame loads it and the
        // second prints it. Boot has cleared PlayerPrefs, so no time was saved.
        SceneManager.LoadScene("VictoryScene");
        Run("look");
        Assert.Contains("Tavs laiks: <color=#FFA500>00:00</color>", Run("look"));
    }

    [Fact]
    public void Gamepad_without_a_console_warns_and_a_later_press_boots_it_once_joined()
    {
        VRGamepadController gamepad = host.objects["gamepad"].GetComponent<VRGamepadController>();
        // Without a console, the press only warns, and the 4 s wait shows that the tv stays
        // hidden.
        gamepad.gamingConsole = null;
        Assert.Contains("Warning: Gaming Console reference is missing on the Gamepad!", Run("activate gamepad", "wait 4"));
        Assert.False(Active("tv"));
        gamepad.gamingConsole = host.objects["console"].GetComponent<VRGamingConsole>();
        Run("activate gamepad", "wait 4");
        Assert.Equal("0", Text("tv"));
    }
}
