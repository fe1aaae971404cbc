/*
 * Defines a base set of achievement operations that does nothing, plus a local implementation that
 * keeps achievements in memory and saves them through MyAchieveThat. ATFakeMethods logs each call
 * and forwards it to an ATFakeSarver. That server looks the achievement up by ID in its list and
 * applies the state change. It then stamps LastUpdatedTimestamp with the current ticks and passes
 * the changed entry to MyAchieveThat.Achievements.UpdateSavedState. ATFakeSarver.Ini should run
 * before the first change so that entries pick up their saved state through OverrideState. Unknown
 * ids and wrong types are only logged through DebugError, and nothing is thrown.
 */
using UnityEngine;

using ATAchievements;

/// <summary>
/// Every operation here is a no-op and both getters return null; subclasses override them and call
/// the base method first.
/// </summary>
public class ATMethods : MonoBehaviour {

    /// <summary>
    /// Owner used for logging and for reaching the saved-state store; subclasses test it with
    /// Unity's bool conversion, so an unassigned or destroyed object counts as absent.
    /// </summary>
    public AchieveThat MyAchieveThat;

    public virtual void Ini(){
    }

    public virtual System.Collections.Generic.List<Achievement> GetAllAchievements(){
        return null;
    }
    public virtual Achievement GetAchievement(string id){
        return null;
    }
    public virtual void IncrementAchievement(string id, int numSteps){
    }
    public virtual void RevealAchievement(string id){
    }
    public virtual void SetStepsAchievement(string id, int numSteps){
    }
    public virtual void UnlockAchievement(string id){
    }
    public virtual void DisplayAchievements(){        
    }
}

/// <summary>
/// Local-only variant: every call is logged through MyAchieveThat and then handled by FakeServer,
/// with no external service involved.
/// </summary>
[System.Serializable]
public class ATFakeMethods : ATMethods
{
    public ATFakeSarver FakeServer;

    public override void Ini(){
        base.Ini();
        if(MyAchieveThat){
            MyAchieveThat.DebugLog("Fake Ini");
        }
    }

    /// <summary>
    /// Both getters return null when MyAchieveThat is absent, even if FakeServer is assigned,
    /// because the lookup sits inside that check.
    /// </summary>
    public override System.Collections.Generic.List<Achievement> GetAllAchievements(){
        if(MyAchieveThat){
            MyAchieveThat.DebugLog("Fake GetAllAchievements");
            return FakeServer.GetAllAchievements();
        }
        return null;
    }

    public override Achievement GetAchievement(string id){
        if(MyAchieveThat){
            MyAchieveThat.DebugLog("Fake GetAchievement");
            return FakeServer.GetAchievement(id);
        }
        return null;
    }

    public override void IncrementAchievement(string id, int numSteps){
        base.IncrementAchievement(id, numSteps);
        if(MyAchieveThat){
            MyAchieveThat.DebugLog("Fake IncrementAchievement");
            FakeServer.IncrementAchievement(id,numSteps);
        }
    }

    public override void RevealAchievement(string id){
        base.RevealAchievement(id);

        if(MyAchieveThat){
            MyAchieveThat.DebugLog("Fake RevealAchievement");
            FakeServer.RevealAchievement(id);
        }
    }

    public override void SetStepsAchievement(string id, int numSteps){
        base.SetStepsAchievement(id, numSteps);

        if(MyAchieveThat){
            MyAchieveThat.DebugLog("Fake SetStepsAchievement");
            FakeServer.SetStepsAchievement(id,numSteps);
        }
    }

    public override void UnlockAchievement(string id){
        base.UnlockAchievement(id);

        if(MyAchieveThat){
            MyAchieveThat.DebugLog("Fake UnlockAchievement");
            FakeServer.UnlockAchievement(id);
        }
    }

    public override void DisplayAchievements(){
        base.DisplayAchievements();

        // The listing prints every entry's ID, name and state to the Unity console, and only in
        // DebugMode; outside it the call has no effect.
        if(MyAchieveThat && MyAchieveThat.DebugMode){
            MyAchieveThat.DebugLog("Fake DisplayAchievements");
            
            foreach(Achievement ach in FakeServer.Achievements){
                Debug.Log("ID: " + ach.ID + " " + ach.Name + " " + ach.State);
            }
        }
    }
} //----- end of ATFakeMethods

/// <summary>
/// Holds the in-memory achievement list that every method set reads and edits; the other classes
/// report to external services from what this class leaves in the entries.
/// </summary>
public class ATFakeSarver : MonoBehaviour
{
    public AchieveThat MyAchieveThat;

    /// <summary>
    /// Public so Unity serializes it; entries are matched by ID, and the first match wins in
    /// GetAchievement.
    /// </summary>
    public System.Collections.Generic.List<Achievement> Achievements = new System.Collections.Generic.List<Achievement>();

    public ATFakeSarver(){
    }

    /// <summary>
    /// Entries that are null or have an empty ID are skipped; the rest take their saved state only
    /// when the store returns one with the same ID.
    /// </summary>
    public void Ini(){
        foreach (Achievement ach in Achievements) {
            if(ach == null || ach.ID.Length <= 0){
                continue;
            }
            Achievement savedAch = MyAchieveThat.Achievements.GetAchievementSavedState(ach.ID);
            if(savedAch != null && savedAch.ID == ach.ID){
                MyAchieveThat.Achievements.OverrideState(ach, savedAch);
            }
        }
    }

    public System.Collections.Generic.List<Achievement> GetAllAchievements(){
        return Achievements;
    }

    public Achievement GetAchievement(string id){        
        foreach (Achievement ach in Achievements) {
            if(ach.ID == id){
                return ach;
            }
        }
        return null;
    }

    /// <summary>
    /// Adds numSteps to CurrentSteps of an INCREMENTAL achievement that is not yet unlocked;
    /// unlocked ones are left untouched and not saved again.
    /// </summary>
    public void IncrementAchievement(string id, int numSteps){
        if(!MyAchieveThat){
            return;
        }

        //----find achievement
        Achievement ach = GetAchievement(id);

        if(ach == null){
            MyAchieveThat.DebugError("FakeServer: Achievement with id = " + id + " not found!");
        } else if(ach.Type != Achievement.TYPE.INCREMENTAL){
            MyAchieveThat.DebugError("FakeServer: Achievement with id = " + id + " isn't INCREMENTAL type!");
        } else if(ach.State != Achievement.STATE.UNLOCKED){
            ach.LastUpdatedTimestamp = System.DateTime.Now.Ticks;
            ach.CurrentSteps += numSteps;

            //----unlock, must full steps
            if(ach.CurrentSteps >= ach.TotalSteps){
                // Clamps so CurrentSteps never exceeds TotalSteps: with 8 of 10 steps and numSteps
                // 5, the sum 13 becomes 10 and the achievement unlocks.
                ach.CurrentSteps = ach.TotalSteps;
                ach.State = Achievement.STATE.UNLOCKED;
                MyAchieveThat.DebugLog("FakeServer-IncrementAchievement: Unlock Achievement where id = " + id);
            }

            //----update
            MyAchieveThat.Achievements.UpdateSavedState(ach);
        }
    }

    public void RevealAchievement(string id){
        if(!MyAchieveThat){
            return;
        }

        //----find achievement
        Achievement ach = GetAchievement(id);

        if(ach == null){
            MyAchieveThat.DebugError("FakeServer: Achievement with id = " + id + " not found!");
        } else if(ach.State == Achievement.STATE.HIDDEN){
            ach.LastUpdatedTimestamp = System.DateTime.Now.Ticks;
            ach.State = Achievement.STATE.REVEALED;
            //----update
            MyAchieveThat.Achievements.UpdateSavedState(ach);
        }
    }

    public void SetStepsAchievement(string id, int numSteps){
        if(!MyAchieveThat){
            return;
        }

        //----find achievement
        Achievement ach = GetAchievement(id);

        if(ach == null){
            MyAchieveThat.DebugError("FakeServer: Achievement with id = " + id + " not found!");
        } else if(ach.Type != Achievement.TYPE.INCREMENTAL){
            MyAchieveThat.DebugError("FakeServer: Achievement with id = " + id + " isn't INCREMENTAL type!");
        } else if(ach.State != Achievement.STATE.UNLOCKED){
            ach.LastUpdatedTimestamp = System.DateTime.Now.Ticks;
            // Steps are replaced, not added, so a smaller value lowers progress; reaching
            // TotalSteps unlocks the same way as in IncrementAchievement.
            ach.CurrentSteps = numSteps;

            //----unlock, must full steps
            if(ach.CurrentSteps >= ach.TotalSteps){
                ach.CurrentSteps = ach.TotalSteps;
                ach.State = Achievement.STATE.UNLOCKED;
                MyAchieveThat.DebugLog("FakeServer-SetStepsAchievement: Unlock Achievement where id = " + id);
            }

            //----update
            MyAchieveThat.Achievements.UpdateSavedState(ach);
        }
    }

    public void UnlockAchievement(string id){
        if(!MyAchieveThat){
            return;
        }

        //----find achievement
        Achievement ach = GetAchievement(id);

        if(ach == null){
            MyAchieveThat.DebugError("FakeServer: Achievement with id = " + id + " not found!");
        } else if(ach.Type == Achievement.TYPE.INCREMENTAL){
            if(ach.State != Achievement.STATE.UNLOCKED){
                ach.LastUpdatedTimestamp = System.DateTime.Now.Ticks;
                ach.CurrentSteps = ach.TotalSteps;
                ach.State = Achievement.STATE.UNLOCKED;
                MyAchieveThat.DebugLog("FakeServer-UnlockAchievement: (INCREMENTAL) Unlock Achievement where id = " + id);
                //----update
                MyAchieveThat.Achievements.UpdateSavedState(ach);
            }
        } else if(ach.Type != Achievement.TYPE.STANDARD){
            // Types other than INCREMENTAL and STANDARD are rejected with an error and left
            // unchanged.
            MyAchieveThat.DebugError("FakeServer: Achievement with id = " + id + " isn't STANDARD type!");
        } else if(ach.State != Achievement.STATE.UNLOCKED){
            ach.LastUpdatedTimestamp = System.DateTime.Now.Ticks;
            ach.State = Achievement.STATE.UNLOCKED;
            MyAchieveThat.DebugLog("FakeServer-UnlockAchievement: Unlock Achievement where id = " + id);
            //----update
            MyAchieveThat.Achievements.UpdateSavedState(ach);
        }
    }

} //----- end of ATFakeSarver
