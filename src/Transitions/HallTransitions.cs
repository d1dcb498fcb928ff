/*
 * On Awake, binds the TransitionDoor found under each transition's anchor to this hall and to that
 * transition. Until this binding runs, those doors refuse interaction.
 */
using System.Collections.Generic;
using Interactable;
using UnityEngine;

namespace Transitions
{
    /// <summary>
    /// Attached to each Hall root. Owns the list of transition nodes (doors leading out)
    /// and binds each anchor's TransitionDoor to the owning hall and its transition.
    /// </summary>
    public class HallTransitions : MonoBehaviour
    {
        [Header("Транзитные узлы")]
        [Tooltip("Соответствуют дверям. Нужны для правильной подгрузки соответствующих холлов.")]
        [SerializeField] private List<Transition> _transitions;

        public List<Transition> Transitions => _transitions;

        private void Awake()
        {
            if (_transitions == null)
                return;

            // GetComponentInParent also checks this GameObject itself, so the HallData may sit
            // here or on any ancestor.
            HallData hall = GetComponentInParent<HallData>();
            if (hall == null)
            {
                Debug.LogError($"[HallTransitions] '{name}' has no HallData on the same GameObject; cannot bind doors.", this);
                return;
            }

            for (int i = 0; i < _transitions.Count; i++)
            {
                Transition transition = _transitions[i];
                // Entries without an anchor are skipped silently. Anchors without a door log an
                // error and continue, so one bad entry does not stop the others from binding.
                if (transition.ThisAnchor == null) continue;

                // Only the first TransitionDoor found on the anchor or its children is bound.
                TransitionDoor door = transition.ThisAnchor.GetComponentInChildren<TransitionDoor>();
                if (door == null)
                {
                    Debug.LogError($"[HallTransitions] '{name}' transition {i} anchor '{transition.ThisAnchor.name}' has no TransitionDoor component in its hierarchy.", this);
                    continue;
                }

                door.BindTransition(hall, transition);
            }
        }
    }
}
