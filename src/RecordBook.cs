/*
 * Holds one stamp GameObject per subject and records progress by activating it, so a subject
 * counts as stamped exactly when its configured object is active. Other code reaches the instance
 * through the static field set in Awake and calls AddStamp. Once IsComplete reports every subject
 * stamped, holding G, L, H and F together shows the win menu.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class RecordBook : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so if several RecordBooks exist the last one to wake overwrites the
    /// others.
    /// </summary>
    public static RecordBook instance;

    public enum Subject
    {
        Math,
        Physics,
        PE,
        Informatics,
        English,
    }

    [SerializeField] private StampSlot[] _slots;

    [SerializeField, Tooltip("UI GameObject shown when the player wins.")]
    private GameObject _winMenu;

    private void Awake()
    {
        instance = this;
    }

    private void Update()
    {
        var kb = Keyboard.current;
        if (kb == null) return;
        // The keys are checked with isPressed, not wasPressedThisFrame, so all four must be held
        // at the same time, and Win runs again on every frame they stay held.
        if (IsComplete() && kb.gKey.isPressed && kb.lKey.isPressed && kb.hKey.isPressed && kb.fKey.isPressed)
        {
            Win();
        }
    }

    public void AddStamp(Subject subject)
    {
        // Only the first slot matching the subject is used; a match with no stamp object returns
        // quietly, while no match at all logs a warning.
        foreach (var slot in _slots)
        {
            if (slot.subject == subject)
            {
                if (slot.stampObject != null)
                {
                    slot.stampObject.SetActive(true);
                }
                return;
            }
        }

        Debug.LogWarning($"[RecordBook] No slot configured for subject '{subject}'.");
    }

    public bool HasStamp(Subject subject)
    {
        foreach (var slot in _slots)
        {
            if (slot.subject == subject)
            {
                // The object's activeSelf is the only record of the stamp, so deactivating it
                // elsewhere also removes the stamp.
                return slot.stampObject != null && slot.stampObject.activeSelf;
            }
        }

        return false;
    }

    [ContextMenu("Test/Stamp Math")]
    private void TestMath() => AddStamp(Subject.Math);
    [ContextMenu("Test/Stamp Physics")]
    private void TestPhysics() => AddStamp(Subject.Physics);

    [ContextMenu("Test/Stamp PE")]
    private void TestPE() => AddStamp(Subject.PE);

    [ContextMenu("Test/Stamp Informatics")]
    private void TestInformatics() => AddStamp(Subject.Informatics);

    [ContextMenu("Test/Stamp English")]
    private void TestEnglish() => AddStamp(Subject.English);

    [ContextMenu("Test/Stamp All")]
    private void TestAll()
    {
        foreach (Subject s in System.Enum.GetValues(typeof(Subject))) AddStamp(s);
    }

    [System.Serializable]
    public struct StampSlot
    {
        public Subject subject;
        public GameObject stampObject;
    }

    public bool IsComplete()
    {
        // Every enum value is checked, so adding a Subject without a configured slot makes
        // completion impossible.
        foreach (Subject s in System.Enum.GetValues(typeof(Subject)))
        {
            if (!HasStamp(s)) return false;
        }
        return true;
    }

    private void Win()
    {
        if (_winMenu != null) _winMenu.SetActive(true);
    }
}
