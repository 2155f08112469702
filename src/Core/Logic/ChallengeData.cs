/*
 * A ScriptableObject asset, created from the asset menu, that holds the setup of a challenge
 * session: its type, how players take turns, the player list and shot and target sizes.
 * playerCount and playerGameInfos are stored separately, and nothing here keeps them in step.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Core.Logic
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "ChallengeData", menuName = "ScriptableObjects/ChallengeData", order = 1)]
    public class ChallengeData : ScriptableObject
    {
        public SESSION_TYPE challengeType;

        /// <summary>
        /// Chooses whether a player takes shots in a row or players take turns.
        /// </summary>
        public enum SHOT_ORDER
        {
            CONSECUTIVE,
            ALTERNATIVE
        }
        public SHOT_ORDER shotOrder = SHOT_ORDER.ALTERNATIVE;
        public int playerCount = 2;

        public List<PlayerGameInfo> playerGameInfos = new List<PlayerGameInfo>();

        public int shotsPerRound = 3;
        public int rangeWidth = 45;
        public int rangeToPin = 80;
        public int targetSize = 150;
        public int distToBullseye = 80;
    }

}
