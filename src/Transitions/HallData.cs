/*
 * Identifies a hall by a serialized ID and finds its HallTransitions component among its children,
 * including inactive ones, caching it once found. Transition describes one link: a local direction
 * and anchor transform on this side, plus the target hall's ID and the direction at the far end.
 */
using System;
using UnityEngine;

namespace Transitions
{
    public class HallData : MonoBehaviour
    {
        [SerializeField]
        private string _hallID;
        
        private HallTransitions _transitions;
        
        public string HallID => _hallID;
        public HallTransitions Transitions
        {
            get
            {
                // The search repeats on each access while it returns null, so a missing component
                // is not cached as absent.
                if (_transitions == null)
                {
                    _transitions = GetComponentInChildren<HallTransitions>(true);
                }
                return _transitions;
            }
        }
    }
    
    [Serializable]
    public struct Transition
    {
        [SerializeField] 
        private TransitionForward _thisTransitionForward;
        [SerializeField] 
        private Transform _thisTransitionTransform;
        [SerializeField] 
        private string _toHallID;
        [SerializeField] 
        private TransitionForward _toTransitionForward;

        public TransitionForward ThisForward  => _thisTransitionForward;
        public Transform         ThisAnchor   => _thisTransitionTransform;
        public string            ToHallID     => _toHallID;
        public TransitionForward ToForward    => _toTransitionForward;
    }
}
