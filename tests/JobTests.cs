/*
 * Plays the game end to end through Game.Do text commands, one fact per job: intro paging,
 * walking, looking, aiming and interacting, stamps, the win keys, the record book's test menu,
 * doors, hall transitions and saved settings. Each fact starts from the fresh scene GameTest
 * builds and usually calls Play to page past the intro. It then runs frames with commands such as
 * "w 30", "look x y" or "wait s", and asserts on object state, positions and printed log lines.
 * Printed() is called before an action to drop earlier output, so a later check sees only that
 * action's lines.
 */
using System;
using Interactable;
using Player;
using TMPro;
using Transitions;
using UnityEngine;
using Xunit;

/// <summary>One test for each job in the game, played through the start's scene and commands.</summary>
public class JobTests : GameTest
{
    [Fact]
    public void Intro_pages_with_E_then_frees_the_player_and_the_settings_menu()
    {
        // Game is built directly rather than through Play, so the first intro page can be checked
        // before any E press.
        Game = new Game();
        GameObject panel = Find("UI/IntroPopup/Panel");
        TMP_Text text = Find<TMP_Text>("UI/IntroPopup/Panel/Text");
        string firstPage = text.text;
        Assert.StartsWith("Welcome", firstPage);
        Assert.True(panel.activeSelf);
        Assert.True(PlayerController.instance.Blocked);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.False(Find("UI/SettingsMenu").activeSelf);

        // One E turns one page; three close the intro, which is why Play sends three.
        Do("e");
        Assert.NotEqual(firstPage, text.text);
        Do("e", "e");
        Assert.False(panel.activeSelf);
        Assert.False(PlayerController.instance.Blocked);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.True(Find("UI/SettingsMenu").activeSelf);
    }

    [Fact]
    public void Walk_moves_where_the_player_faces_at_5_units_a_second_with_a_footstep_every_half_second()
    {
        Play();
        Printed();
        // At 5 units a second, 3 units take 0.6 s, so "w 30" runs 30 frames of 0.02 s each, the
        // frame time the look test later halves.
        Do("w 30");
        AssertNear(new Vector3(0f, 0f, 3f), Game.Scene.Player.position);
        // The first moving frame and 0.5 s later.
        Assert.Equal(2, Count(Printed(), "[sound] Footstep"));

        // Facing +x after a 90 degree turn, "w 10" adds 1 to x (0 to 1) and "d 10" strafes right,
        // which is -z, taking z from 3 to 2.
        Do("look 30 0", "w 10", "d 10");
        AssertNear(new Vector3(1f, 0f, 2f), Game.Scene.Player.position);
    }

    [Fact]
    public void Look_turns_the_player_with_mouse_X_and_pitches_the_camera_within_80_degrees()
    {
        Play();
        // 30 units of mouse X turn 90 degrees at the default sensitivity, 3 degrees a unit, so
        // forward goes from +z to +x.
        Do("look 30 0");
        AssertNear(Vector3.right, Game.Scene.Player.forward);

        // The third number multiplies the move. 10 x 5 = 50 units would pitch 150 degrees up, so
        // it is clamped to 80. Then -20 units take off 60 degrees, leaving 20. Then -250 units
        // clamp at -80.
        Do("look 0 10 5");
        Assert.Equal(Sin(80f), Game.Scene.Camera.forward.y, 3);
        Do("look 0 -20");
        Assert.Equal(Sin(20f), Game.Scene.Camera.forward.y, 3);
        Do("look 0 -50 5");
        Assert.Equal(-Sin(80f), Game.Scene.Camera.forward.y, 3);

        // At twice the frame rate the same mouse travel comes in twice the frames and turns as far.
        Time.deltaTime = 0.01f;
        // 15 and 10 taken twice make 30 and 20 units, so yaw goes from 90 to 180 degrees and pitch
        // from -80 to -80 + 60 = -20, the same as at the default frame time.
        Do("look 15 10 2");
        AssertNear(Quaternion.Euler(0f, 180f, 0f) * Vector3.forward, Game.Scene.Player.forward);
        Assert.Equal(-Sin(20f), Game.Scene.Camera.forward.y, 3);
    }

    [Fact]
    public void Aiming_at_an_interactable_in_reach_shows_the_hand_and_E_interacts_unless_blocked()
    {
        Play();
        GameObject hand = Find("UI/HandIcon");
        // Facing +x from the start the hand stays hidden; 3 units on, the Math stamp maker ahead
        // is in reach and the hand shows.
        Do("look 30 0");
        Assert.False(hand.activeSelf);
        Do("w 30");
        Assert.True(hand.activeSelf);

        // Esc opens the settings menu, which blocks the player, so this E stamps nothing; the
        // second Esc closes it and E then stamps Math.
        Do("esc", "e");
        Assert.False(RecordBook.instance.HasStamp(RecordBook.Subject.Math));
        Do("esc", "e");
        Assert.True(RecordBook.instance.HasStamp(RecordBook.Subject.Math));
    }

    [Fact]
    public void Stamp_maker_stamps_its_subject_once_with_a_sound()
    {
        Play();
        Printed();
        var maker = Find<StampMaker>("Hall1/PhysicsStampMaker");
        // Interact is called directly, so no aiming or reach is involved.
        maker.Interact();
        Assert.True(RecordBook.instance.HasStamp(RecordBook.Subject.Physics));
        Assert.True(Find("UI/RecordBook/Physics").activeSelf);
        string first = Printed();
        Assert.Contains("[sound] Stamp", first);
        Assert.Contains("[StampMaker] Stamped 'Physics'.", first);

        // A repeat call only logs that the stamp is there and plays no sound.
        maker.Interact();
        string second = Printed();
        Assert.Contains("[StampMaker] 'Physics' stamp already present.", second);
        Assert.DoesNotContain("[sound]", second);
    }

    [Fact]
    public void English_stamp_maker_stamps_and_swaps_its_objects_only_once()
    {
        Play();
        var maker = Find<EnglishStampMaker>("Hall2/EnglishStampMaker");
        GameObject before = Find("Hall2/EnglishStampMaker/Before"), after = Find("Hall2/EnglishStampMaker/After");
        maker.Interact();
        Assert.True(RecordBook.instance.HasStamp(RecordBook.Subject.English));
        Assert.False(before.activeSelf);
        Assert.True(after.activeSelf);

        // Before is shown again by hand to prove that a second Interact no longer swaps; it also
        // prints nothing, not even an 'already present' line.
        before.SetActive(true);
        Printed();
        maker.Interact();
        Assert.True(before.activeSelf);
        Assert.Equal("", Printed());
    }

    [Fact]
    public void Holding_G_L_H_F_shows_the_win_menu_only_with_all_five_stamps()
    {
        Play();
        GameObject win = Find("UI/WinMenu");
        foreach (RecordBook.Subject subject in new[] { RecordBook.Subject.Math, RecordBook.Subject.Physics, RecordBook.Subject.PE, RecordBook.Subject.Informatics })
            RecordBook.instance.AddStamp(subject);
        // With four of five stamps, holding all four keys still shows nothing.
        Do("g l h f");
        Assert.False(win.activeSelf);

        RecordBook.instance.AddStamp(RecordBook.Subject.English);
        // All five stamps, but only three of the four keys are held.
        Do("g l h");
        Assert.False(win.activeSelf);
        Do("g l h f");
        Assert.True(win.activeSelf);
    }

    [Fact]
    public void Record_book_context_menu_items_stamp_each_subject_and_all()
    {
        Play();
        foreach (RecordBook.Subject subject in Enum.GetValues<RecordBook.Subject>())
        {
            Do($"menu Test/Stamp {subject}");
            Assert.True(RecordBook.instance.HasStamp(subject));
            Find($"UI/RecordBook/{subject}").SetActive(false);
        }
        Do("menu Test/Stamp All");
        Assert.True(RecordBook.instance.IsComplete());
    }

    [Fact]
    public void Door_opens_after_its_sound_and_closes_by_itself_after_5_s_or_at_once_on_E()
    {
        Play();
        var door = Find<Door>("Hall1/Door");
        // Facing -x and 3 units on, Hall1's door is in reach.
        Do("look -30 0", "w 30");
        Printed();
        // The door sound plays on E while the door is still shut; it opens only once the following
        // 0.3 s wait has passed.
        Do("e");
        Assert.Contains("[sound] Door", Printed());
        Assert.False(door.IsOpen);
        Do("wait 0.3");
        Assert.True(door.IsOpen);
        Assert.True(Find("Hall1/Door/Open").activeSelf);
        Assert.False(Find("Hall1/Door/Closed").activeSelf);

        // 4.9 s more leaves it open, and 0.1 s after that it has shut itself with a second door
        // sound.
        Do("wait 4.9");
        Assert.True(door.IsOpen);
        Do("wait 0.1");
        Assert.False(door.IsOpen);
        Assert.True(Find("Hall1/Door/Closed").activeSelf);
        Assert.Contains("[sound] Door", Printed());

        // E on the open door shuts it at once, so the opening and the closing print one door sound
        // each.
        Do("e", "wait 0.3", "e");
        Assert.False(door.IsOpen);
        Assert.Equal(2, Count(Printed(), "[sound] Door"));
    }

    [Fact]
    public void A_transition_door_peeks_into_the_next_hall_and_walking_through_makes_it_current_and_back()
    {
        Play();
        Assert.Contains("[TransitSystem] Registered 2 halls: [Hall1, Hall2]", Printed());
        GameObject hall1 = Find("Hall1"), hall2 = Find("Hall2");
        Assert.Equal("Hall1", TransitSystem.Instance.CurrentHall.HallID);

        // 8 units forward reaches Hall1's central door, and E peeks Hall2 in.
        Do("w 80", "e");
        Assert.True(hall2.activeSelf);
        Assert.False(Find("Hall2/CentralDoor").activeSelf);
        AssertNear(new Vector3(0f, 0f, 20f), hall2.transform.position);
        AssertNear(new Vector3(0f, 0f, -1f), hall2.transform.forward);
        // E on the open door cancels the peek and Hall2 goes inactive again.
        Do("wait 0.3", "e");
        Assert.False(hall2.activeSelf);

        // Walking 5 more units passes through the open door to z 13, which makes Hall2 current.
        Do("e", "wait 0.3", "w 50");
        Assert.Equal("Hall2", TransitSystem.Instance.CurrentHall.HallID);
        Assert.False(hall1.activeSelf);
        Assert.True(Find("Hall2/CentralDoor").activeSelf);
        Assert.False(Find<TransitionDoor>("Hall1/CentralDoor").IsOpen);

        // 60 units of mouse X turn 180 degrees to face -z; going back through Hall2's door makes
        // Hall1 current again.
        Do("look 60 0", "w 15", "e", "wait 0.3", "w 40");
        Assert.Equal("Hall1", TransitSystem.Instance.CurrentHall.HallID);
        Assert.True(hall1.activeSelf);
        Assert.False(hall2.activeSelf);
    }

    [Fact]
    public void Settings_are_loaded_and_applied_at_start_and_a_slider_change_is_kept_for_the_next_run()
    {
        // Stored before Play, so the values are loaded and applied at start.
        PlayerPrefs.SetFloat("Vol_Master", 0.5f);
        PlayerPrefs.SetFloat("Sensitivity", 0.6f);
        Play();
        string start = Printed();
        // -6.02 is 20 x log10(0.5) decibels; Music, never set, gives 0 dB, a volume of 1.
        Assert.Contains("[mixer] Master = -6.02", start);
        Assert.Contains("[mixer] Music = 0", start);
        // 0.6 x 10 = 6: 60 degrees of turn and 6 of pitch.
        Do("look 10 0", "look 0 -1");
        AssertNear(Quaternion.Euler(0f, 60f, 0f) * Vector3.forward, Game.Scene.Player.forward);
        Assert.Equal(-Sin(6f), Game.Scene.Camera.forward.y, 3);

        Do("esc");
        Assert.True(Find("UI/SettingsMenu/Panel").activeSelf);
        Assert.True(PlayerController.instance.Blocked);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        // A slider at 0 maps to -80 dB, since the logarithm of 0 has no finite value.
        Do("slider Sounds 0");
        Assert.Contains("[mixer] Sounds = -80", Printed());
        Do("esc");
        Assert.False(Find("UI/SettingsMenu/Panel").activeSelf);
        Assert.False(PlayerController.instance.Blocked);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);

        // The next run: a fresh scene, and the saved file read again.
        Engine.Reset();
        PlayerPrefs.path = PlayerPrefs.path;
        Play();
        // The Sounds value saved from the slider is applied again at the new start.
        Assert.Contains("[mixer] Sounds = -80", Printed());
    }
}
