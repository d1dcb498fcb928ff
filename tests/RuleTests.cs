/*
 * Checks the rules the jobs depend on: an intro with no pages, hall registration with empty or
 * duplicate IDs, a second TransitSystem, transition doors that cannot act, which door owns a peek,
 * where a peeked hall lands, and stamping with a missing slot or no record book. Several tests
 * build a GameScene and change private fields through GameScene.Set while its root is still
 * inactive. They then activate the root, so start-up code reads the changed values. Warnings are
 * checked in the printed log.
 */
using System;
using System.Linq;
using Interactable;
using Player;
using Transitions;
using UnityEngine;
using Xunit;

/// <summary>The rules and error paths the jobs rest on.</summary>
public class RuleTests : GameTest
{
    [Fact]
    public void Intro_with_no_pages_hides_at_once_and_unlocks_the_settings_menu()
    {
        // Pages are emptied before the root goes active, so the popup already sees none at
        // start-up; one Step runs the frame that hides it.
        var scene = new GameScene();
        GameScene.Set(Find<IntroPopup>("UI/IntroPopup"), "_pages", new string[0]);
        scene.Root.SetActive(true);
        Engine.Step();
        Assert.False(Find("UI/IntroPopup/Panel").activeSelf);
        Assert.True(Find("UI/SettingsMenu").activeSelf);
        Assert.False(PlayerController.instance.Blocked);
    }

    [Fact]
    public void Transit_system_skips_empty_and_duplicate_hall_IDs_needs_an_active_hall_and_stays_single()
    {
        // Hall1 and both new halls are inactive, so no hall is active at start. The first argument
        // is the HallID: the empty one and the second 'Hall1' are skipped, leaving the two scene
        // halls registered.
        var scene = new GameScene();
        Find("Hall1").SetActive(false);
        scene.Hall("", "Hall1", new Vector3(100f, 0f, 0f)).SetActive(false);
        scene.Hall("Hall1", "Hall2", new Vector3(200f, 0f, 0f)).SetActive(false);
        scene.Root.SetActive(true);
        string log = Printed();
        Assert.Contains("has an empty HallID", log);
        Assert.Contains("Duplicate HallID 'Hall1'", log);
        Assert.Contains("Registered 2 halls: [Hall1, Hall2]", log);
        Assert.Contains("No hall is active at scene start", log);
        Assert.Null(TransitSystem.Instance.CurrentHall);

        TransitSystem first = TransitSystem.Instance;
        // A second TransitSystem leaves the first as Instance, and only one TransitSystem remains
        // in the scene afterwards.
        new GameObject("Second").AddComponent<TransitSystem>();
        Assert.Same(first, TransitSystem.Instance);
        Assert.Single(UnityEngine.Object.FindObjectsByType<TransitSystem>(FindObjectsInactive.Include, FindObjectsSortMode.None));
        Assert.Contains("Multiple TransitSystem instances detected", Printed());
    }

    [Fact]
    public void Transition_doors_refuse_when_unbound_not_of_the_current_hall_or_with_an_unresolved_target()
    {
        Play();
        Printed();
        var door1 = Find<TransitionDoor>("Hall1/CentralDoor");
        var door2 = Find<TransitionDoor>("Hall2/CentralDoor");
        // Hall2's central door starts with no binding.
        door2.Interact();
        Assert.Contains("[TransitionDoor] 'CentralDoor' is not bound", Printed());

        // Set returns the transition it changed, so it can be rebound in one call; an unknown
        // target ID is refused.
        door1.BindTransition(door1.Hall, GameScene.Set(door1.CurrentTransition, "_toHallID", "Nowhere"));
        door1.Interact();
        Assert.Contains("targets unknown HallID 'Nowhere'", Printed());
        // Hall2 exists, but none of its nodes faces Left.
        door1.BindTransition(door1.Hall, GameScene.Set(door1.CurrentTransition, "_toHallID", "Hall2", "_toTransitionForward", TransitionForward.Left));
        door1.Interact();
        Assert.Contains("Target hall 'Hall2' has no transit node with forward 'Left'", Printed());

        // Bound to Hall2, which is not current, the door does nothing: no sound, no door opens and
        // Hall2 stays hidden.
        door2.BindTransition(Find<HallData>("Hall2"), door2.CurrentTransition);
        door2.Interact();
        Do("wait 0.3");
        Assert.DoesNotContain("[sound]", Printed());
        Assert.False(door1.IsOpen);
        Assert.False(door2.IsOpen);
        Assert.False(Find("Hall2").activeSelf);
    }

    [Fact]
    public void A_second_peek_closes_the_first_door_and_only_the_peeking_door_promotes_or_cancels()
    {
        var scene = new GameScene();
        // Hall3, whose door leads to Hall2, is enabled only after start-up, so Hall1 stays
        // current; binding its door to Hall1 makes it count as a door of the current hall.
        scene.Hall("Hall3", "Hall2", new Vector3(50f, 0f, 0f)).SetActive(false);
        scene.Root.SetActive(true);
        Find("Hall3").SetActive(true);
        var first = Find<TransitionDoor>("Hall1/CentralDoor");
        var second = Find<TransitionDoor>("Hall3/CentralDoor");
        second.BindTransition(first.Hall, second.CurrentTransition);

        first.Interact();
        // 15 frames of 0.02 s cover the 0.3 s opening delay.
        for (int i = 0; i < 15; i++) Engine.Step();
        Assert.True(first.IsOpen);
        second.Interact();
        Assert.False(first.IsOpen);
        Assert.True(Find("Hall2").activeSelf);

        TransitSystem transit = TransitSystem.Instance;
        // Calls naming the door that no longer peeks are ignored: Hall2 stays shown and Hall1
        // stays current; only the second door promotes.
        transit.CancelPeek(first);
        Assert.True(Find("Hall2").activeSelf);
        transit.PlayerMovedToNextHall(first);
        Assert.Equal("Hall1", transit.CurrentHall.HallID);
        transit.PlayerMovedToNextHall(second);
        Assert.Equal("Hall2", transit.CurrentHall.HallID);
    }

    [Fact]
    public void Peeked_hall_lands_with_its_node_on_the_source_node_turned_180_degrees()
    {
        Play();
        // Worked numbers: turned 180 degrees, Hall2's door at local (0, 0, 5) sits at (0, 0, -5)
        // from the hall, so the hall goes to (10, 0, 0) - (0, 0, -5) = (10, 0, 5).
        Find("Hall2/CentralDoor").transform.localPosition = new Vector3(0f, 0f, 5f);
        var source = new GameObject("Source");
        source.transform.position = new Vector3(10f, 0f, 0f);
        var door = Find<TransitionDoor>("Hall1/CentralDoor");
        door.BindTransition(door.Hall, GameScene.Set(door.CurrentTransition, "_thisTransitionTransform", source.transform));
        door.Interact();

        Transform hall2 = Find("Hall2").transform;
        AssertNear(new Vector3(10f, 0f, 5f), hall2.position);
        AssertNear(new Vector3(0f, 0f, -1f), hall2.forward);
        AssertNear(source.transform.position, Find("Hall2/CentralDoor").transform.position);
    }

    [Fact]
    public void Stamping_warns_with_no_record_book_and_a_subject_with_no_slot_keeps_the_book_incomplete()
    {
        Play();
        // Every subject gets a slot except English, so stamping all of them cannot complete the
        // book.
        RecordBook.StampSlot[] slots = Enum.GetValues<RecordBook.Subject>().Where(s => s != RecordBook.Subject.English)
            .Select(s => new RecordBook.StampSlot { subject = s, stampObject = Find($"UI/RecordBook/{s}") }).ToArray();
        GameScene.Set(RecordBook.instance, "_slots", slots);
        Do("menu Test/Stamp All", "g l h f");
        Assert.Contains("Warning: [RecordBook] No slot configured for subject 'English'.", Printed());
        Assert.False(RecordBook.instance.IsComplete());
        Assert.False(Find("UI/WinMenu").activeSelf);

        // With no record book set, a stamp maker only warns.
        RecordBook.instance = null;
        Find<StampMaker>("Hall1/MathStampMaker").Interact();
        Assert.Contains("Warning: [StampMaker] No RecordBook instance found in scene.", Printed());
    }
}
