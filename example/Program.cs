// The start: plays the part that Unity's scenes, physics, XR rig and input play for the scripts in
// src/. It builds IxtenorRoom and VictoryScene in code (art and sound are blank placeholders: clips
// with a name and a length), then reads typed commands, one a line, as the host's events.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Video;
using UnityEngine.XR.Interaction.Toolkit;
using UnityEngine.XR.Interaction.Toolkit.Interactables;

public class EscapeRoomHost
{
    /// <summary>
    /// 1/64 s is exact in binary, so 64 frames add up to exactly 1.0 and timers that sum deltaTime
    /// reach whole seconds without rounding drift; `wait 1` is 64 frames.
    /// </summary>
    public const float FrameLength = 1f / 64f;

    /// <summary>The objects of the scene now loaded, by the names the commands use.</summary>
    public readonly Dictionary<string, GameObject> objects = new Dictionary<string, GameObject>();

    public static void Main()
    {
        EscapeRoomHost host = new EscapeRoomHost();
        Console.WriteLine("IxtenorRoom. Commands: wait S, grab/release NAME, activate gamepad, lift hat, wear hat, press N, key door, pause, resume, restart, quit, play again, exit, look.");
        string line;
        // HasQuit is checked before the next line is read, so a quit ends the loop without waiting
        // for more input; end of input (null) also ends it.
        while (!StandIn.HasQuit && (line = Console.ReadLine()) != null)
        {
            host.Command(line);
        }
    }

    public EscapeRoomHost()
    {
        // Boot destroys every object left from an earlier host and clears coroutines, PlayerPrefs
        // and the time scale, so each new host starts from the same state. The builders are this
        // instance's methods, so they fill this host's objects.
        StandIn.Boot(new Dictionary<string, Action> { ["IxtenorRoom"] = BuildRoom, ["VictoryScene"] = BuildVictoryScene }, "IxtenorRoom");
    }

    /// <summary>Runs one typed command: `wait S` runs frames for S seconds, any other one frame with its event.</summary>
    public void Command(string line)
    {
        string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        // Only `wait` with a number in invariant-culture form runs bare frames; `wait x` falls
        // through to HostEvent, which prints "Unknown command: wait x".
        if (words.Length == 2 && words[0] == "wait" && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
        {
            // The frame count is rounded: `wait 0.5` gives 32 frames and `wait 2.5` gives 160,
            // while `wait 0.001` rounds to 0 and runs none.
            for (int i = 0; i < (int)MathF.Round(seconds / FrameLength); i++)
            {
                StandIn.RunFrame(FrameLength);
            }
            return;
        }
        // Every other command costs exactly one frame, and its event runs inside that frame after
        // Start and before Update, where input and physics events fall.
        StandIn.RunFrame(FrameLength, () => HostEvent(string.Join(" ", words)));
    }

    private void HostEvent(string command)
    {
        switch (command)
        {
            // Lifting the hat is the hat's collider leaving the coat rack's trigger; wearing it is
            // the same collider entering the head's.
            case "lift hat": Trigger("coat rack", "OnTriggerExit", "hat"); return;
            case "wear hat": Trigger("head", "OnTriggerEnter", "hat"); return;
            case "key door":
                // Physics reports the key only while it is out of the safe.
                if (Find<Collider>("key")?.gameObject.activeSelf == true) Trigger("exit door", "OnTriggerEnter", "key");
                else Console.WriteLine("The key is still locked in the safe.");
                return;
            // The pause is raised through the menu's input action, as the bound button would raise
            // it; resume, restart and quit call the menu's button methods directly.
            case "pause": Find<VRPauseMenu>("pause menu")?.pauseAction.action.Perform(); return;
            case "resume": Find<VRPauseMenu>("pause menu")?.ResumeGame(); return;
            case "restart": Find<VRPauseMenu>("pause menu")?.RestartGame(); return;
            case "quit": Find<VRPauseMenu>("pause menu")?.ExitGame(); return;
            // The victory menu exists only once VictoryScene has loaded; in IxtenorRoom, Find
            // prints "There is no victory menu here." and nothing else happens.
            case "play again": Find<VictorySceneController>("victory menu")?.OnPlayAgainClicked(); return;
            case "exit": Find<VictorySceneController>("victory menu")?.OnExitClicked(); return;
            case "look": Look(); return;
        }
        string[] words = command.Split(' ', 2);
        // A bare verb such as `grab` gets an empty target, which Find reports as missing.
        string target = words.Length == 2 ? words[1] : "";
        switch (words[0])
        {
            // The interactable's UnityEvents are invoked with empty event args; only listeners
            // added by the builder or by the scripts react.
            case "grab": Find<XRBaseInteractable>(target)?.selectEntered.Invoke(new SelectEnterEventArgs()); return;
            case "release": Find<XRBaseInteractable>(target)?.selectExited.Invoke(new SelectExitEventArgs()); return;
            case "activate": Find<XRBaseInteractable>(target)?.activated.Invoke(new ActivateEventArgs()); return;
            // `press N` maps to "safe button N"; only buttons 1 to 4 are built, so `press 5`
            // prints that there is no such object.
            case "press": Find<XRBaseInteractable>("safe button " + target)?.selectEntered.Invoke(new SelectEnterEventArgs()); return;
        }
        Console.WriteLine("Unknown command: " + command);
    }

    private T Find<T>(string name) where T : class
    {
        // Null both when the name is unknown and when the object lacks a T. Because T is only
        // constrained to class, `==` here compares references and does not use Object's
        // destroyed-equals-null operator.
        T found = objects.TryGetValue(name, out GameObject gameObject) ? gameObject.GetComponent<T>() : null;
        if (found == null) Console.WriteLine($"There is no {name} here.");
        return found;
    }

    // The host's physics: a collider enters or leaves another object's trigger.
    private void Trigger(string receiver, string message, string colliderName)
    {
        // The collider is looked up first. Transform serves as an any-object lookup, because every
        // GameObject gets one when it is created.
        Collider other = Find<Collider>(colliderName);
        // SendMessage reaches every component of the receiver; the ones without a method of that
        // name ignore it.
        if (other != null) Find<Transform>(receiver)?.gameObject.SendMessage(message, other);
    }

    // The stand-in's screen: every active object that holds a text.
    private void Look()
    {
        foreach (KeyValuePair<string, GameObject> entry in objects)
        {
            TextMeshProUGUI text = entry.Value.GetComponent<TextMeshProUGUI>();
            // Inactive objects and objects without a text are skipped, so the hidden notepad or
            // pause canvas does not print.
            if (entry.Value.activeSelf && text != null) Console.WriteLine($"[{entry.Key}] {text.text}");
        }
    }

    private GameObject Make(string name, string tag = "Untagged")
    {
        // The tags given here (Hat, Key, MainCamera) are what the scripts and Camera.main check;
        // other objects keep "Untagged".
        GameObject gameObject = new GameObject(name) { tag = tag };
        // The indexer overwrites an entry, so a second object made with the same name replaces the
        // first.
        objects[name] = gameObject;
        return gameObject;
    }

    private static AudioClip Clip(string name, float seconds)
    {
        return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
    }

    private void BuildRoom()
    {
        // LoadScene has already destroyed the previous objects, but the dictionary still holds
        // them until it is cleared.
        objects.Clear();
        GameObject notepad = Make("notepad");
        Make("manager").AddComponent<EscapeRoomManager>().notepadText = notepad.AddComponent<TextMeshProUGUI>();
        Make("tablet").AddComponent<VRTablet>().notepadCanvas = notepad;

        Make("coat rack").AddComponent<VRCoatRackDigit>();
        Make("hat", "Hat").AddComponent<Collider>();
        Make("head").AddComponent<VRHatSocket>();

        GameObject phoneScreen = Make("phone screen");
        GameObject phoneObject = Make("phone");
        VRPhone phone = phoneObject.AddComponent<VRPhone>();
        phone.phoneScreenCanvas = phoneScreen;
        phone.phoneText = phoneScreen.AddComponent<TextMeshProUGUI>();
        phone.audioSource = phoneObject.AddComponent<AudioSource>();
        phone.ringLoopSound = Clip("ring", 2f);
        phone.beepSound = Clip("beep", 0.25f);

        GameObject paperObject = Make("paper");
        TrashPaperDigit paper = paperObject.AddComponent<TrashPaperDigit>();
        paperObject.AddComponent<XRGrabInteractable>().selectEntered.AddListener(args => paper.ActivatePaperDigit());

        GameObject tv = Make("tv");
        GameObject consoleObject = Make("console");
        VRGamingConsole console = consoleObject.AddComponent<VRGamingConsole>();
        console.tvScreenCanvas = tv;
        console.digitText = tv.AddComponent<TextMeshProUGUI>();
        console.tvVideoPlayer = consoleObject.AddComponent<VideoPlayer>();
        console.tvVideoPlayer.clip = new VideoClip("intro", 3.0);
        console.consoleLED = consoleObject.AddComponent<Light>();
        // The LEDs start off, so only the console's and gamepad's own code turns them on.
        console.consoleLED.enabled = false;
        console.consoleAudio = consoleObject.AddComponent<AudioSource>();
        console.bootSound = Clip("boot", 1f);

        GameObject gamepadObject = Make("gamepad");
        VRGamepadController gamepad = gamepadObject.AddComponent<VRGamepadController>();
        gamepad.gamingConsole = console;
        gamepad.gamepadLED = gamepadObject.AddComponent<Light>();
        gamepad.gamepadLED.enabled = false;
        gamepad.audioSource = gamepadObject.AddComponent<AudioSource>();
        gamepad.clickSound = Clip("click", 0.1f);

        GameObject key = Make("key", "Key");
        key.AddComponent<Collider>();
        // The key exists, collider and all, from the start but stays inactive; `key door` checks
        // activeSelf to tell whether the safe has opened.
        key.SetActive(false);
        VRSafe safe = Make("safe").AddComponent<VRSafe>();
        safe.doorHinge = Make("safe hinge").transform;
        // The array order is the button numbers: buttons[0] is "safe button 1", up to buttons[3],
        // which is "safe button 4".
        safe.buttons = Enumerable.Range(1, 4).Select(n => (XRBaseInteractable)Make("safe button " + n).AddComponent<XRGrabInteractable>()).ToArray();
        safe.escapeKey = key;
        safe.clickSound = Clip("click", 0.1f);
        safe.successSound = Clip("success", 1f);
        safe.errorSound = Clip("error", 0.5f);

        GameObject win = Make("win");
        VRExitDoor door = Make("exit door").AddComponent<VRExitDoor>();
        door.doorTransform = Make("exit door leaf").transform;
        door.winCanvas = win;
        door.winTimeText = win.AddComponent<TextMeshProUGUI>();
        door.doorOpenSound = Clip("door open", 1.5f);

        GameObject pauseCanvas = Make("pause canvas");
        pauseCanvas.AddComponent<TextMeshProUGUI>().text = "PAUSED: resume, restart, quit";
        Make("pause menu").AddComponent<VRPauseMenu>().pauseMenuCanvas = pauseCanvas;
        GameObject camera = Make("camera", "MainCamera");
        camera.AddComponent<Camera>();
        // Eye height 1.6 m; the pause test expects the menu at (0, 1.6, 2), 2 m along the camera's
        // unrotated forward.
        camera.transform.position = new Vector3(0f, 1.6f, 0f);

        // Tracks of 20, 30 and 25 s: after 21 s the second is playing, and after 76 s all 75 s
        // have run and the first plays again.
        Make("music").AddComponent<VRAdjacentPlaylist>().playlist = new List<AudioClip> { Clip("track 1", 20f), Clip("track 2", 30f), Clip("track 3", 25f) };
    }

    private void BuildVictoryScene()
    {
        objects.Clear();
        GameObject canvas = Make("victory canvas");
        VictorySceneController victory = Make("victory menu").AddComponent<VictorySceneController>();
        // Unity's scene loading sets the [SerializeField] private field.
        typeof(VictorySceneController).GetField("timeText", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(victory, canvas.AddComponent<TextMeshProUGUI>());
    }
}
