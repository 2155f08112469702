/*
 * Extends the sensor contract with a target position, player info, a host flag and a second queue
 * for remote events. Subclasses enqueue RemoteSensorEvent values. The FixedUpdate override first
 * lets ISensor deliver one sensor event, then delivers at most one remote event per physics step
 * to onRemoteSensorEvent. RemoteResult flattens a shot's speed, spin and flight into serializable
 * floats in metres and metres per second, with the target starting at zero.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Sensor
{
    public abstract class IRemoteSensor : ISensor
    {
        /// <param name="targetWorldPos">world space</param>
        public abstract void SetTarget(Vector3 targetWorldPos);

        /// <summary>
        /// Defaults to true; only subclasses can change it.
        /// </summary>
        public bool isHost { get; protected set; } = true;

        /// <summary>
        /// world space
        /// </summary>
        public Vector3 targetPos { get; protected set; }

        public string playerInfoStr { get; protected set; }

        /// <summary>
        /// Unlike eventQueue this is a plain Queue, and FixedUpdate drains it on Unity's main
        /// thread.
        /// </summary>
        protected Queue<RemoteSensorEvent> remoteSensorEventQueue = new Queue<RemoteSensorEvent>();

        public enum RemoteSensorEvent
        {
            UPDATETARGET,
            UPDATEPLAYERINFO
        }

        public delegate void OnRemoteSensorEvent(object sender, RemoteSensorEvent e);
        public event OnRemoteSensorEvent onRemoteSensorEvent;

        [System.Serializable]
        public class SpeedSchema
        {    
            public float totalSpeed;           // m/s
            public float launchAngle;
            public float horizontalAngle;
        }

        [System.Serializable]
        public class SpinSchema
        {
            public float backSpin;
            public float sideSpin;
        }

        [System.Serializable]
        public class FlightSchema
        {
            public float carry;
            public float side;
            public float maxHeight;
        }

        [System.Serializable]
        public class RemoteResult
        {
            public SpeedSchema speed;
            public SpinSchema spin;
            public FlightSchema flight;
            public Vector3 target;
            /// <summary>
            /// Unit-bearing values become plain floats: speed through TotalMeterPerSecond and all
            /// three distances through TotalMeters. Angles and spins are copied as they are.
            /// </summary>
            public RemoteResult(SpeedParams speedParams, SpinParams spinParams, FlightParams flightParams)
            {
                this.speed = new SpeedSchema
                {
                    totalSpeed = (float)speedParams.totalSpeed.TotalMeterPerSecond,
                    horizontalAngle = speedParams.horizontalAngle,
                    launchAngle = speedParams.launchAngle
                };

                this.spin = new SpinSchema
                {
                    backSpin = spinParams.backSpin,
                    sideSpin = spinParams.sideSpin
                };

                this.flight = new FlightSchema
                {
                    carry = (float)flightParams.carry.TotalMeters,
                    maxHeight = (float)flightParams.maxHeight.TotalMeters,
                    side = (float)flightParams.side.TotalMeters
                };

                this.target = Vector3.zero;
            }
        }

        private string TAG = "IRemoteSensor";

        protected Queue<RemoteResult> resultShotQueue = new Queue<RemoteResult>();

        [System.Serializable]
        protected class ServerConfig
        {
            public string IP;
        }
        protected ServerConfig info;
        protected override void FixedUpdate()
        {
            // The base runs first, so on a step where both queues hold entries the sensor event is
            // delivered before the remote one.
            base.FixedUpdate();
            
            if (this.remoteSensorEventQueue.Count > 0)
            {
                RemoteSensorEvent e = this.remoteSensorEventQueue.Dequeue();
                DorteviaLog.Info(TAG, e);
                this.onRemoteSensorEvent?.Invoke(this, e);
            }
        }

    }
}
