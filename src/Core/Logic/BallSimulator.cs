/*
 * Sits on the ball body and turns its collisions into terrain events. A collision enter raises
 * onWillTouchTerrain and sets isWaiting, and the next exit raises onTouchedTerrain once. It also
 * animates the trail's alpha and width with DOTween, killing a running tween before starting a new
 * one and again on destroy. The width target is the stored rate times a thickness scale read from
 * SettingMgr through ServiceLocator.
 */
using UnityEngine;
using DG.Tweening;
using Core.Logic.Managers;

namespace Core.Logic
{
    public class BallSimulator : MonoBehaviour
    {
        public delegate void OnTouchedTerrain();
        public delegate void OnWillTouchTerrain();
        /// <summary>
        /// Both delegates are invoked without a null check, so a handler must be attached before
        /// any collision happens; BallBehavior.Shoot attaches them.
        /// </summary>
        public OnTouchedTerrain onTouchedTerrain;
        public OnWillTouchTerrain onWillTouchTerrain;


        public TrailRenderer trailRenderer;
        /// <summary>
        /// Pairs each exit with an earlier enter, so an exit that has no enter raises nothing.
        /// </summary>
        bool isWaiting;

        /// <summary>
        /// Looping alpha pulse started by HighLight; it is killed before any alpha is set directly.
        /// </summary>
        Tweener trajectoryEffect;
        [SerializeField] Tweener widthRateTweener;
        [SerializeField] private float currentWidthRate = 1f;

        void OnDestroy()
        {
            if (widthRateTweener != null)
            {
                widthRateTweener.Kill();
            }
            if (trajectoryEffect != null)
            {
                trajectoryEffect.Kill();
            }
        }
        void OnCollisionExit(Collision collision)
        {
            if (isWaiting)
            {
                isWaiting = false;
                onTouchedTerrain();
            }            
        }
        void OnCollisionEnter(Collision collision)
        {
            isWaiting = true;
            onWillTouchTerrain();
        }

        public void HighLight(bool isHighlighted)
        {
            TrailRenderer trailRenderer = GetComponent<TrailRenderer>();

            if ( isHighlighted )
            {
                if (trajectoryEffect != null)
                {
                    trajectoryEffect.Kill();
                }
                // Fades the alpha between 1 and 0.3 over one second, back and forth without end,
                // keeping the RGB values read from endColor at each step.
                trajectoryEffect = DOTween.To(value => {
                    Color oldColor = trailRenderer.endColor;
                    oldColor.a = value;
                    trailRenderer.startColor = trailRenderer.endColor = oldColor;
                }, 1, 0.3f, 1).SetLoops(-1, LoopType.Yoyo);
            }
            else
            {
                if (trajectoryEffect != null)
                {
                    trajectoryEffect.Kill();
                    trajectoryEffect = null;
                }
                
                // Turning the highlight off puts the alpha back to 1 on both ends.
                Color oldColor = trailRenderer.endColor;
                oldColor.a = 1;
                trailRenderer.startColor = trailRenderer.endColor = oldColor;

            }
        }
        public void SetColorAlpha( float alpha )
        {
            // Stops the pulse so it cannot overwrite the alpha set below.
            trajectoryEffect.Kill();

            Color oldColor = trailRenderer.endColor;
            oldColor.a = alpha;
            trailRenderer.startColor = trailRenderer.endColor = oldColor;
        }

        /// <summary>
        /// Stores the rate and tweens the width over one second toward rate times the settings
        /// scale; for example a rate of 1.5 and a scale of 0.8 give a target of 1.2.
        /// </summary>
        public void SetTrailWidthMultiplier( float rate )
        {
            currentWidthRate = rate;

            float sizeThickness = currentWidthRate * ServiceLocator.Get<SettingMgr>().settingInfo.GetTrajectoryThicknessScale();
            Debug.Log("Set: " + sizeThickness);

            if ( widthRateTweener != null )
            {
                widthRateTweener.Kill();
            }

            widthRateTweener = DOVirtual.Float(trailRenderer.widthMultiplier, sizeThickness, 1.0f, (v) => {
                trailRenderer.widthMultiplier = v;
            });

            widthRateTweener.Play();
        }
        /// <summary>
        /// Reads the settings scale again with the stored rate, so a changed thickness setting
        /// takes effect without a new rate.
        /// </summary>
        public void ResetTrailWidthMultiplier()
        {
            float sizeThickness = currentWidthRate * ServiceLocator.Get<SettingMgr>().settingInfo.GetTrajectoryThicknessScale();
            Debug.Log("Retst: " + sizeThickness);

            if (widthRateTweener != null)
            {
                widthRateTweener.Kill();
            }

            widthRateTweener = DOVirtual.Float(trailRenderer.widthMultiplier, sizeThickness, 1.0f, (v) => {
                trailRenderer.widthMultiplier = v;
            });

            widthRateTweener.Play();
        }
    }
}
