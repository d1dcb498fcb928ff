using UnityEngine;

namespace Interactable
{
    /// <summary>
    /// Special stamp maker for the English subject that also performs a prefab swap
    /// after giving the stamp.
    /// </summary>
    public class EnglishStampMaker : StampMaker
    {
        [SerializeField]
        [Tooltip("Prefab/object to disable when the English stamp is given.")]
        private GameObject _objectToDisable;

        [SerializeField]
        [Tooltip("Prefab/object to enable when the English stamp is given.")]
        private GameObject _objectToEnable;

        public override void Interact()
        {
            // Returning early keeps the objects from being swapped again once the stamp is
            // present; with no RecordBook the base call only warns and the swap still happens.
            if (RecordBook.instance != null && RecordBook.instance.HasStamp(RecordBook.Subject.English))
                return;

            base.Interact();

            if (_objectToDisable != null)
                _objectToDisable.SetActive(false);

            if (_objectToEnable != null)
                _objectToEnable.SetActive(true);
        }
    }
}
