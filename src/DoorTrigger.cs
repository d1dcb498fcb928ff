/*
 * Tracks whether an object tagged Player is inside this trigger collider and calls
 * OnTriggerChanged on the TransitionDoor found on this object or a parent each time that changes;
 * OnDisable clears the flag without calling the door.
 */
using Interactable;
using UnityEngine;

public class DoorTrigger : MonoBehaviour
{
    private const string PlayerTag = "Player";

    private TransitionDoor _door;
    private bool _isPlayerInTrigger;

    public bool IsPlayerInTrigger => _isPlayerInTrigger;

    private void Awake()
    {
        _door = GetComponentInParent<TransitionDoor>();
    }

    private void OnDisable()
    {
        _isPlayerInTrigger = false;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag(PlayerTag)) return;
        _isPlayerInTrigger = true;
        _door.OnTriggerChanged();
    }

    private void OnTriggerExit(Collider other)
    {
        if (!other.CompareTag(PlayerTag)) return;
        _isPlayerInTrigger = false;
        _door.OnTriggerChanged();
    }
}
