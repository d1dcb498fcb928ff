using System.Collections.Generic;
using UnityEngine;
using Interactable;

namespace Transitions
{
    // Single source of truth for the registered halls and the current hall context.
    // Knows the hall graph so TryBeginPeek / PlayerMovedToNextHall can resolve a
    // TransitionDoor's Transition into a live GameObject.

    public class TransitSystem : MonoBehaviour
    {
        [SerializeField] private readonly Dictionary<string, HallData> _halls = new Dictionary<string, HallData>();

        private HallData _currentHall;
        private TransitionDoor _activePeeker;          // door currently peeking, if any
        private HallData _activeNextHall;              // hall activated for the peek, if any
        private TransitionDoor _hiddenSeamDoor;        // destination door disabled for the peek, if any

        public static TransitSystem Instance { get; private set; }
        public HallData CurrentHall => _currentHall;

        private void Awake()
        {
            if (Instance != null && Instance != this)
            {
                Debug.LogError("[TransitSystem] Multiple TransitSystem instances detected; destroying the extra one.", this);
                // Returning early keeps the extra instance from re-registering halls or
                // overwriting Instance.
                Destroy(gameObject);
                return;
            }
            Instance = this;

            RegisterHalls();
            DetectCurrentHall();
        }

        private void OnDestroy()
        {
            // Only the registered instance clears Instance, so destroying a duplicate leaves the
            // live one reachable.
            if (Instance == this) Instance = null;
        }

        // ----- peek / move-to-next-hall (called by TransitionDoor) -----

        // Begins a peek into the hall named by `door.CurrentTransition.ToHallID`.
        // Activates that hall, snaps it onto `door.CurrentTransition.ThisAnchor`,
        // and disables the matching seam on the destination hall so the player can see through.
        // Returns false and logs if the target hall or seam node can't be resolved.
        public bool TryBeginPeek(TransitionDoor door, out HallData nextHall)
        {
            nextHall = null;
            if (door == null) return false;

            Transition t = door.CurrentTransition;
            if (!_halls.TryGetValue(t.ToHallID, out HallData target))
            {
                Debug.LogError($"[TransitSystem] TransitionDoor '{door.name}' targets unknown HallID '{t.ToHallID}'.", door);
                return false;
            }

            // Only one peek at a time; close any previous peeking door before starting a new one.
            if (_activePeeker != null && _activePeeker != door)
            {
                _activePeeker.ForceClose();
            }

            Transform destNode = FindNodeByForward(target, t.ToForward);
            if (destNode == null)
            {
                Debug.LogError($"[TransitSystem] Target hall '{target.HallID}' has no transit node with forward '{t.ToForward}'.", door);
                return false;
            }
            if (t.ThisAnchor == null)
            {
                Debug.LogError($"[TransitSystem] TransitionDoor '{door.name}' transition has null source anchor.", door);
                return false;
            }

            target.gameObject.SetActive(true);
            SnapHall(target.gameObject, t.ThisAnchor, destNode);

            // Hide the matching seam on the new hall so the player sees through to the old one.
            TransitionDoor seam = destNode.GetComponentInChildren<TransitionDoor>();
            // The first active TransitionDoor on destNode or below is treated as the seam. If
            // there is none, nothing is hidden and nothing is restored later.
            if (seam != null)
            {
                seam.gameObject.SetActive(false);
                _hiddenSeamDoor = seam;
            }

            _activePeeker = door;
            _activeNextHall = target;
            nextHall = target;
            return true;
        }

        // Discards an in-progress peek (player backed out).
        public void CancelPeek(TransitionDoor door)
        {
            // Calls from any door other than the active peeker are ignored, so a stale door cannot
            // tear down another door's peek.
            if (_activePeeker != door) return;

            RestoreHiddenSeamDoor();
            if (_activeNextHall != null)
            {
                _activeNextHall.gameObject.SetActive(false);
            }
            _activePeeker = null;
            _activeNextHall = null;
        }

        // Promotes the active peek's destination hall to CurrentHall and tears down
        // the old one. Called when the player physically walks through the seam.
        public void PlayerMovedToNextHall(TransitionDoor door)
        {
            // Only the door that started the peek can promote its hall.
            if (_activePeeker != door) return;
            Promote();
        }

        // ----- internals -----

        private void RegisterHalls()
        {
            _halls.Clear();
            // Inactive halls are included because all halls but the starting one are expected to
            // be inactive.
            foreach (HallData hall in FindObjectsByType<HallData>(FindObjectsInactive.Include, FindObjectsSortMode.None))
            {
                if (string.IsNullOrEmpty(hall.HallID))
                {
                    Debug.LogError($"[TransitSystem] Hall '{hall.name}' has an empty HallID.", hall);
                    continue;
                }
                // The first hall found keeps the ID, and later duplicates can never be peeked
                // into.
                if (_halls.ContainsKey(hall.HallID))
                {
                    Debug.LogError($"[TransitSystem] Duplicate HallID '{hall.HallID}' on '{hall.name}' (first was '{_halls[hall.HallID].name}'); skipping duplicate.", hall);
                    continue;
                }
                _halls.Add(hall.HallID, hall);
            }
            Debug.Log($"[TransitSystem] Registered {_halls.Count} halls: [{string.Join(", ", _halls.Keys)}]", this);
        }

        private void DetectCurrentHall()
        {
            HallData active = null;
            int activeCount = 0;
            foreach (KeyValuePair<string, HallData> kv in _halls)
            {
                // This checks activeSelf, so a hall counts even under an inactive parent.
                if (kv.Value.gameObject.activeSelf)
                {
                    active = kv.Value;
                    activeCount++;
                }
            }

            // CurrentHall stays null here. Promote then skips deactivating an old hall.
            if (activeCount == 0)
            {
                Debug.LogError("[TransitSystem] No hall is active at scene start; cannot set CurrentHall.", this);
                return;
            }
            if (activeCount > 1)
            {
                // With several active halls, the last one enumerated becomes current.
                Debug.LogError($"[TransitSystem] {activeCount} halls are active at scene start; only one should be. Using '{active.HallID}'.", this);
            }
            _currentHall = active;
        }

        private static Transform FindNodeByForward(HallData hall, TransitionForward forward)
        {
            if (hall.Transitions == null) return null;
            List<Transition> list = hall.Transitions.Transitions;
            if (list == null) return null;
            for (int i = 0; i < list.Count; i++)
            {
                // The first transition with this forward wins. Its anchor may still be null.
                if (list[i].ThisForward == forward)
                {
                    return list[i].ThisAnchor;
                }
            }
            return null;
        }

        // Position + rotate `nextHall` so that `destNode`'s local transform overlaps `sourceNode`'s world
        // transform, then apply a 180° yaw so the destination hall faces the player's incoming direction.
        // Math:
        //   R_new   = Ry(pi) * R_source * inverse(R_dest)
        //   P_new   = P_source - R_new * localDest
        private static void SnapHall(GameObject nextHall, Transform sourceNode, Transform destNode)
        {
            Transform t = nextHall.transform;
            // destNode's offset and rotation relative to its own hall root, so the snap does not
            // depend on where the hall currently sits.
            Vector3 localDest = t.InverseTransformPoint(destNode.position);
            Quaternion Rdest = Quaternion.Inverse(t.rotation) * destNode.rotation;
            // Ry(180) turns the new hall so destNode faces back against sourceNode's forward.
            // Example: source at (10,0,0) unrotated, dest at local (0,0,5) unrotated: Rnew is
            // Ry(180), Rnew*localDest is (0,0,-5), so Pnew is (10,0,5), and destNode lands on
            // (10,0,0).
            Quaternion Rnew = Quaternion.AngleAxis(180f, Vector3.up) * sourceNode.rotation * Quaternion.Inverse(Rdest);
            Vector3 Pnew = sourceNode.position - (Rnew * localDest);
            t.SetPositionAndRotation(Pnew, Rnew);
        }

        private void RestoreHiddenSeamDoor()
        {
            if (_hiddenSeamDoor != null)
            {
                _hiddenSeamDoor.gameObject.SetActive(true);
                _hiddenSeamDoor = null;
            }
        }

        // Promote: tear down old hall, peeking hall becomes current, close the TransitionDoor.
        private void Promote()
        {
            if (_activePeeker == null || _activeNextHall == null) return;

            HallData oldHall = _currentHall;
            TransitionDoor doorToClose = _activePeeker;
            HallData newHall = _activeNextHall;

            // The seam in the new hall becomes visible again, since that hall is now current.
            RestoreHiddenSeamDoor();
            // Cleared before ForceClose, so any CancelPeek reached from ForceClose fails the
            // peeker check and leaves the new hall active.
            _activePeeker = null;
            _activeNextHall = null;

            _currentHall = newHall;
            doorToClose.ForceClose();

            // If both are the same hall, deactivating it would hide the current hall.
            if (oldHall != null && oldHall != newHall)
            {
                oldHall.gameObject.SetActive(false);
            }
        }
    }
}
