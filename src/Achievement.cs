/*
 * One achievement as ATFakeSarver lists it and as GameState saves it in its data. Merge takes in
 * another copy of the same ID (a cloud save) and keeps whichever progress is further on.
 */
namespace ATAchievements
{
    [System.Serializable]
    public class Achievement {

        public enum TYPE {
            STANDARD,
            INCREMENTAL
        }

        public enum STATE {
            HIDDEN,
            REVEALED,
            UNLOCKED
        }

        public string ID = "";
        public string Name = "";
        public string Description = "";
        public int XpValue;
        public TYPE Type;
        public STATE State;
        public int CurrentSteps;
        public int TotalSteps;
        public long LastUpdatedTimestamp;

        /// <summary>
        /// Returns false, leaving this entry as it is, when other is a different achievement.
        /// </summary>
        public bool Merge(Achievement other){
            if(other == null || other.ID != ID){
                return false;
            }
            if(other.State > State){
                State = other.State;
            }
            if(other.CurrentSteps > CurrentSteps){
                CurrentSteps = other.CurrentSteps;
            }
            if(other.LastUpdatedTimestamp > LastUpdatedTimestamp){
                LastUpdatedTimestamp = other.LastUpdatedTimestamp;
            }
            return true;
        }
    }
}
