/*
 * Adds this object's subject stamp to the shared RecordBook when the player interacts with it, and
 * plays the stamp sound only when a new stamp is actually added.
 */
using UnityEngine;

namespace Interactable
{
    /// <summary>
    /// Interactable that gives the player a stamp for a specific subject in the RecordBook.
    /// </summary>
    public class StampMaker : MonoBehaviour, IInteractable
    {
        [SerializeField]
        [Tooltip("Subject this stamp maker stamps into the record book.")]
        private RecordBook.Subject _subject;

        public virtual void Interact()
        {
            if (RecordBook.instance == null)
            {
                Debug.LogWarning("[StampMaker] No RecordBook instance found in scene.");
                return;
            }

            // Checking first makes repeat interactions harmless: an existing stamp is neither
            // added again nor sounded.
            if (RecordBook.instance.HasStamp(_subject))
            {
                Debug.Log($"[StampMaker] '{_subject}' stamp already present.");
                return;
            }

            RecordBook.instance.AddStamp(_subject);
            AudioManager.instance?.Play("Stamp");
            Debug.Log($"[StampMaker] Stamped '{_subject}'.");
        }
    }
}
