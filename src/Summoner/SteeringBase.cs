/*
 * Holds what one steering behaviour needs: the vehicle it pushes force into, the vision it reads
 * from, and the actor that vision belongs to. A subclass such as SteeringWander overrides Update
 * to add its force to the vehicle, scaled by weighting. Self is always taken from the vision's
 * Actor, so the two stay consistent.
 */
using UnityEngine;

// Boiding
// https://www.raywenderlich.com/3533-unity-games-by-tutorials-create-a-fish-tank
// Pdfs
// https://www.gamedev.net/resources/_/technical/artificial-intelligence/desiged-for-games-effective-smooth-and-natural-steering-r2862
// http://mathinsight.org/plane_intersections_examples
namespace Summoner
{
    [System.Serializable]
    public class SteeringBase
    {
        private SteeringObject _self;
        private SteeringVehicle _vehicle;
        private SteeringVision _vision;

        //importance on the total force, normalized
        [SerializeField]
        [Range(1.0f, 1.0f)]
        private float _weighting = 1.0f; // reduce on steering force of a single steering behaviour

        public SteeringBase(SteeringVehicle vehicle, SteeringVision vision, float weighting = 1.0f)
        {
            _vehicle = vehicle;
            _vision = vision;
            // vision must not be null here, because Self is read from it straight away.
            _self = vision.Actor;
            this.weighting = weighting;
        }

        public virtual void Update() { }

        //Global
        public SteeringVehicle Vehicle
        {
            get => _vehicle;
            set => _vehicle = value;
        }

        public SteeringVision Vision
        {
            get => _vision;
            set
            {
                _vision = value;
                // Self is refreshed whenever the vision is replaced, so it never points at the old
                // vision's actor.
                _self = value.Actor;
            }
        }

        public float weighting
        {
            get => _weighting;
            set => _weighting = value;
        }

        public SteeringObject Self => _self;
    }
}
