/*
 * Moves a ball body along a precomputed flight path and then hands it to physics until it comes to
 * rest. Ready clones the template body, or Reset reuses one, and either must run before Shoot,
 * SetTrajectoryPeak or SetTrajectoryColor, because they set tfBallSimulationBody and
 * trailRenderer. Shoot tweens the body kinematically through the flight points; when the tween
 * ends, or on the first collision, ApplyEndForce makes the rigidbody dynamic with a velocity taken
 * from the last path segment. The BallSimulator collision callbacks then swap materials and drag,
 * and Update reports each move and finishes the shot once the ball is slow enough.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

namespace Core.Logic
{
    public class BallBehavior : MonoBehaviour
    {
        /// <summary>
        /// Speed below which Update ends the shot, checked only after physics has taken over.
        /// </summary>
        const float MAG_STOP = 0.05f;

        [SerializeField] private PhysicMaterial grassPhysics;
        /// <summary>
        /// Assigned to the body's collider when physics takes over in ApplyEndForce.
        /// </summary>
        [SerializeField] private PhysicMaterial ballMaterial;
        [SerializeField] private PhysicMaterial ballWedgeShortMaterial;
        /// <summary>
        /// Assigned after the body leaves its first terrain collision, together with a higher drag.
        /// </summary>
        [SerializeField] private PhysicMaterial ballAfterContactMaterial;
        /// <summary>
        /// Cloned by Ready under the template's own parent; the clone, not the template, is what
        /// flies.
        /// </summary>
        [SerializeField] private GameObject templateBallSimulationBody;
        /// <summary>
        /// Current flying body; every other member reads its transform, rigidbody, collider and
        /// trail from here.
        /// </summary>
        [SerializeField] [ReadOnly] private Transform tfBallSimulationBody;

        public UnityAction onBallDone;
        /// <summary>
        /// Raised every frame in flight with (isGround, previous position, current position).
        /// </summary>
        public UnityAction<bool, Vector3, Vector3> onBallMoved;
        /// <summary>
        /// Raised with true only on the first terrain contact of a shot, because isGround stays
        /// true until the next Shoot clears it.
        /// </summary>
        public UnityAction<bool> onGroundContacted;

        private BallSimulator ballSimulator;
        private TrailRenderer trailRenderer;

        /// <summary>
        /// Set only by the three-argument Shoot; the two-argument overload keeps whatever value was
        /// left here.
        /// </summary>
        [ReadOnly] [SerializeField] private float forceFactor;

        public enum BALL_FLY_STATE
        {
            WAIT,
            FLY,
        }
        /// <summary>
        /// WAIT lets Shoot start a shot; FLY lasts from Shoot until StopBall.
        /// </summary>
        [ReadOnly] public BALL_FLY_STATE ballFlyState = BALL_FLY_STATE.WAIT;

        private float ballRadius;
        private Rigidbody ballBodyRigidbody;
        private Sensor.FlightParams flightParams;

        private Vector3 previousPos;

        /// <summary>
        /// Reset to 0 by Shoot and set to -1 once physics takes over.
        /// </summary>
        private int trajectoryIdx = 0;

        private bool isGround = false;
        /// <summary>
        /// Gates the stop check in Update, so the ball is never declared stopped while the path
        /// tween is still driving it.
        /// </summary>
        private bool didApplyEndForce = false;
        private bool isWedgeShortShot = false;
        /// <summary>
        /// Final path segment, kept so that OnTerrainWillContact can rebuild the velocity later.
        /// </summary>
        private Vector3 lastVector;

        /// <summary>
        /// Cached so it can be passed on to the BallSimulator whenever one is known.
        /// </summary>
        private float trajectoryWidthMultiplier;

        [SerializeField] private float trajectoryWidthCurveEnd = 0f;
        [SerializeField] private float trajectoryWidthCurveMin;
        [SerializeField] private float trajectoryWidthCurveMax;
        [SerializeField] private float trajectoryMaxHeight;
        [SerializeField] private float trajectoryMaxReach;
        [SerializeField][Range(0f,1f)] private float heightWeight;
        [SerializeField][Range(0f,1f)] private float widthWeight;

        [SerializeField] private float backSpin;
        /// <summary>
        /// Scales the velocity that ApplyEndForce derives from the last path segment.
        /// </summary>
        [SerializeField] private float percentage;

        private void Update()
        {
            if (ballFlyState == BALL_FLY_STATE.FLY)
            {
                if (onBallMoved != null)
                {
                    // previousPos is zero on the first frame after Shoot, so the first reported
                    // step starts at the origin.
                    onBallMoved(isGround, previousPos, tfBallSimulationBody.position);
                }
                previousPos = tfBallSimulationBody.position;
                if (didApplyEndForce)
                {
                    // Ends the shot once the speed drops below MAG_STOP, for example at 0.04.
                    if (ballBodyRigidbody.velocity.magnitude < MAG_STOP)
                    {
                        OnDoneShot();
                    }
                }
            }
        }

        /// <summary>
        /// True until the first collision of a shot re-arms physics; OnDoneShot sets it back.
        /// </summary>
        private bool isFirstTouchGround = true;
        /// <summary>
        /// Returns the activated clone so the caller can keep it and hand it to Reset for later
        /// shots.
        /// </summary>
        public GameObject Ready()
        {
            GameObject ballSimulation = Instantiate(templateBallSimulationBody, templateBallSimulationBody.transform.parent);
            ballSimulation.SetActive(true);

            tfBallSimulationBody = ballSimulation.transform;
            tfBallSimulationBody.position = Vector3.zero;

            trailRenderer = tfBallSimulationBody.GetComponent<TrailRenderer>();

            return ballSimulation;
        }
        public void Reset(GameObject go)
        {
            go.SetActive(true);

            tfBallSimulationBody = go.transform;
            tfBallSimulationBody.position = Vector3.zero;

            trailRenderer = tfBallSimulationBody.GetComponent<TrailRenderer>();
            // Clears the line left by the previous shot on this reused body.
            trailRenderer.Clear();
        }
        public void SetTrajectoryColor(Color color)
        {
            // Both ends get the same color, so the trail is drawn in one color.
            trailRenderer.endColor = trailRenderer.startColor = color; 
        }
        public void SetTrailWidthMultiplier(float rate)
        {
            trajectoryWidthMultiplier = rate;
            if (ballSimulator != null)
            {
                ballSimulator.SetTrailWidthMultiplier(trajectoryWidthMultiplier);
            }
        }

        /// <summary>
        /// Maps a height linearly onto the width range, clamped at the ends; with max height 40,
        /// min 0.2 and max 1.0, a height of 20 gives ratio 0.5 and width 0.6, and a height of 60
        /// clamps to 1.0.
        /// </summary>
        private float GetCurvePercentagefromHeight(float peekHeight)
        {
            float ratio = Mathf.Clamp(peekHeight / trajectoryMaxHeight, 0f, 1f);
            return trajectoryWidthCurveMin + (trajectoryWidthCurveMax - trajectoryWidthCurveMin) * ratio;
        }
        /// <summary>
        /// Builds the trail width curve from three keys: trajectoryWidthCurveEnd at time 1, the
        /// peak-height width at 1 - percentageTime (0.75 when percentageTime is 0.25), and the
        /// width for the body's current height at time 0.
        /// </summary>
        public void SetTrajectoryPeak(float percentageTime, float peakHeight)
        {
            AnimationCurve curve = new AnimationCurve();

            curve.AddKey(1, trajectoryWidthCurveEnd);
            curve.AddKey(1 - percentageTime, GetCurvePercentagefromHeight(peakHeight));

            // At percentageTime 1 the peak key already sits at time 0, so the current-height key
            // is skipped.
            if (percentageTime < 1f)
            {
                curve.AddKey(0, GetCurvePercentagefromHeight(tfBallSimulationBody.position.y));
            }

            trailRenderer.widthCurve = curve;
        }

        /// <summary>
        /// A call while the ball is flying is ignored. The terrain handlers are taken off before
        /// they are added, so a body shot again keeps one of each.
        /// </summary>
        public void Shoot(Sensor.SpinParams spin, Sensor.FlightParams flight, float _forceFactor)
        {
            // A shot in progress is left alone; the fields below are only reset between shots.
            if ( ballFlyState == BALL_FLY_STATE.WAIT )
            {
                ballFlyState = BALL_FLY_STATE.WAIT;

                // Components are read again on each shot, because Reset may have swapped in
                // another body.
                ballRadius = tfBallSimulationBody.GetComponent<SphereCollider>().radius;
                ballBodyRigidbody = tfBallSimulationBody.GetComponent<Rigidbody>();
                ballSimulator = tfBallSimulationBody.GetComponent<BallSimulator>();
                ballSimulator.onTouchedTerrain -= OnTerrainContacted;
                ballSimulator.onWillTouchTerrain -= OnTerrainWillContact;
                ballSimulator.onTouchedTerrain += OnTerrainContacted;
                ballSimulator.onWillTouchTerrain += OnTerrainWillContact;

                trailRenderer.emitting = true;

                // Kept so the flight data outlives the call.
                flightParams = flight;

                backSpin = spin.backSpin;
                previousPos = Vector3.zero;
                trajectoryIdx = 0;
                forceFactor = _forceFactor;
                isGround = false;
                didApplyEndForce = false;

                // Set before the tween starts, so Update begins reporting moves on the next frame.
                ballFlyState = BALL_FLY_STATE.FLY;

                // Kinematic, so that the path tween alone sets the position until ApplyEndForce.
                ballBodyRigidbody.isKinematic = true;

                // Tweens the local position linearly through the flight points over
                // flightDuration, without turning the body to face the path.
                tfBallSimulationBody.DOLocalPath(flight.pts.ConvertAll(point => point.point).ToArray(), flight.flightDuration, PathType.Linear, PathMode.Ignore, 10).OnComplete(
                    () => {
                        int count = flight.pts.Count;
                        // Needs at least two flight points; the last step between them becomes the
                        // direction and size of the hand-over velocity.
                        lastVector = (flight.pts[count - 1].point - flight.pts[count - 2].point);
                        ApplyEndForce(lastVector, 1);
                    }
                );
            }
        }

        /// <summary>
        /// Same sequence as the overload above, except that forceFactor is not touched, so
        /// OnTerrainWillContact uses the value left from an earlier three-argument call or the
        /// serialized one.
        /// </summary>
        public void Shoot(Sensor.SpinParams spin, Sensor.FlightParams flight)
        {
            if (ballFlyState == BALL_FLY_STATE.WAIT)
            {
                ballFlyState = BALL_FLY_STATE.WAIT;

                ballRadius = tfBallSimulationBody.GetComponent<SphereCollider>().radius;
                ballBodyRigidbody = tfBallSimulationBody.GetComponent<Rigidbody>();
                ballSimulator = tfBallSimulationBody.GetComponent<BallSimulator>();
                ballSimulator.onTouchedTerrain -= OnTerrainContacted;
                ballSimulator.onWillTouchTerrain -= OnTerrainWillContact;
                ballSimulator.onTouchedTerrain += OnTerrainContacted;
                ballSimulator.onWillTouchTerrain += OnTerrainWillContact;

                trailRenderer.emitting = true;

                flightParams = flight;

                backSpin = spin.backSpin;
                previousPos = Vector3.zero;
                trajectoryIdx = 0;
                isGround = false;
                didApplyEndForce = false;

                ballFlyState = BALL_FLY_STATE.FLY;

                ballBodyRigidbody.isKinematic = true;

                tfBallSimulationBody.DOLocalPath(flight.pts.ConvertAll(point => point.point).ToArray(), flight.flightDuration, PathType.Linear, PathMode.Ignore, 10).OnComplete(
                    () => {
                        int count = flight.pts.Count;
                        lastVector = (flight.pts[count - 1].point - flight.pts[count - 2].point);
                        ApplyEndForce(lastVector, 1);
                    }
                );
            }
        }
        /// <summary>
        /// The forceFactor parameter hides the field of the same name; callers pass 1 from the
        /// tween end and the field from the first collision.
        /// </summary>
        private void ApplyEndForce(Vector3 lastVelocVetor, float forceFactor)
        {
            tfBallSimulationBody.GetComponent<Collider>().material = ballMaterial;

            Debug.Log($"<color='red'>lastVelocVetor</color> {lastVelocVetor}");

            didApplyEndForce = true;
            ballBodyRigidbody.drag = 0.85f;
            // Raised well above Unity's default angular-velocity cap, so spin picked up in physics
            // is not clipped.
            ballBodyRigidbody.maxAngularVelocity = 10000;
            ballBodyRigidbody.isKinematic = false;

            trajectoryIdx = -1;

            // The segment is multiplied by 100 and then scaled; a last step of (0.5, -0.2, 1.0)
            // with percentage 0.5 and factor 1 gives a velocity of (25, -10, 50).
            ballBodyRigidbody.velocity = (lastVelocVetor / 0.01f) * percentage * forceFactor;
        }

        /// <summary>
        /// Rotates coord toward input by the given fraction of the angle between them; with coord
        /// forward, input right and percent 0.5 it returns a vector 45 degrees to the right, with
        /// coord's length.
        /// </summary>
        Vector3 SetVectorByPercent(Vector3 input, Vector3 coord, float percent)
        {
            Vector3 axis = Vector3.Cross(coord, input);

            return Quaternion.AngleAxis(Vector3.Angle(input, coord) * percent, axis.normalized) * coord;
        }

        /// <summary>
        /// Called by BallSimulator when the body leaves a collision it had entered.
        /// </summary>
        void OnTerrainContacted()
        {
            if (isGround == false)
            {
                onGroundContacted?.Invoke(true);
            }
            isGround = true;
            tfBallSimulationBody.GetComponent<Collider>().material = ballAfterContactMaterial;
            // Higher than the 0.85 set at hand-over, so the ball slows faster once it has touched
            // down.
            ballBodyRigidbody.drag = 1.3f;
        }

        /// <summary>
        /// Called by BallSimulator on each collision enter; only the first one of a shot re-arms
        /// physics, using the stored last segment scaled by the forceFactor field instead of 1.
        /// </summary>
        void OnTerrainWillContact()
        {
            if (isFirstTouchGround)
            {
                ballBodyRigidbody.velocity *= forceFactor;
                ApplyEndForce(lastVector, forceFactor);
                isFirstTouchGround = false;
            }
        }

        void OnDoneShot()
        {
            // StopBall runs first, so listeners already see WAIT and may start the next shot.
            StopBall();
            onBallDone?.Invoke(); isFirstTouchGround = true;
        }
        /// <summary>
        /// Leaves the drawn trail in place; Reset is what clears it.
        /// </summary>
        public void StopBall()
        {
            ballBodyRigidbody.velocity = Vector3.zero;
            ballBodyRigidbody.isKinematic = true;

            trailRenderer.emitting = false;
            ballFlyState = BALL_FLY_STATE.WAIT;
        }
    }
}
