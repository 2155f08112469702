/*
 * A scene component that registers itself with ServiceLocator in Awake, so other code can fetch
 * the club color list after that point.
 */
using Core.Logic.Managers;
using System.Collections.Generic;
using UnityEngine;

namespace Core.Logic
{
    public class ClubColorData : MonoBehaviour
    {
        public List<Color> clubColors;

        void Awake()
        {
            ServiceLocator.Add<ClubColorData>(this);
        }
    }
}
