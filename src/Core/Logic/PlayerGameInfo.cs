/*
 * Serializable player record, so that players can be edited inside ChallengeData asset lists.
 */
namespace Core.Logic
{
    [System.Serializable]
    public class PlayerGameInfo
    {
        public int playerId;
        public string name;
        public bool isRightHanded = true;
    }
}
