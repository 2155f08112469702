/*
 * A plain base class that holds a sliding flag and an empty Init method for subclasses to
 * override.
 */
using DG.Tweening;
using UnityEngine;

namespace Core.UI
{
    public class SlideMenuBase
    {
        protected bool isSliding = false;

        protected virtual void Init()
        {
            
        }

        private void Update()
        {

        }
    }
}
