/*
 * The game's door to its achievements: AchieveThat.Get().Achievements.Unlock(id) and the like.
 * On Awake it makes its own ATFakeSarver from FakeSarverPrefab (whose list defines the
 * achievements) and the ATMethods for the platform: ATMobileMethods on phones, ATMacAppStoreMethods
 * on a Mac App Store build, ATFakeMethods elsewhere. Saved state is the achievement list of
 * GameState's data, which GameState writes with the rest of the progress.
 */
using UnityEngine;

using ATAchievements;

public class AchieveThat : MonoBehaviour {

    private static AchieveThat Instance;

    public GameObject FakeSarverPrefab;
    public bool DebugMode;

    public AchievementsCalls Achievements;

    public static AchieveThat Get(){
        return Instance;
    }

    void Awake(){
        if(Instance && Instance != this){
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);

        ATFakeSarver server = Instantiate(FakeSarverPrefab, transform).GetComponent<ATFakeSarver>();
        server.MyAchieveThat = this;

        ATMethods methods;
        RuntimePlatform platform = Application.platform;
        if(platform == RuntimePlatform.IPhonePlayer || platform == RuntimePlatform.Android){
            ATMobileMethods mobileMethods = gameObject.AddComponent<ATMobileMethods>();
            mobileMethods.FakeServer = server;
            methods = mobileMethods;
        } else if(platform == RuntimePlatform.OSXPlayer && GameState.Instance.MacAppStore){
            ATMacAppStoreMethods macMethods = gameObject.AddComponent<ATMacAppStoreMethods>();
            macMethods.FakeServer = server;
            methods = macMethods;
        } else {
            ATFakeMethods fakeMethods = gameObject.AddComponent<ATFakeMethods>();
            fakeMethods.FakeServer = server;
            methods = fakeMethods;
        }
        methods.MyAchieveThat = this;
        Achievements = new AchievementsCalls();
        Achievements.Methods = methods;

        methods.Ini();
        server.Ini();
    }

    public void DebugLog(string message){
        if(DebugMode){
            Debug.Log("AchieveThat: " + message);
        }
    }

    public void DebugError(string message){
        Debug.LogError("AchieveThat: " + message);
    }

    public class AchievementsCalls {

        public ATMethods Methods;

        public void Unlock(string id){
            Methods.UnlockAchievement(id);
        }

        public void Increment(string id, int numSteps){
            Methods.IncrementAchievement(id, numSteps);
        }

        public void SetSteps(string id, int numSteps){
            Methods.SetStepsAchievement(id, numSteps);
        }

        public void Display(){
            Methods.DisplayAchievements();
        }

        public Achievement GetAchievementSavedState(string id){
            foreach(Achievement savedAch in GameState.Instance.Data.Achievements){
                if(savedAch != null && savedAch.ID == id){
                    return savedAch;
                }
            }
            return null;
        }

        public void OverrideState(Achievement ach, Achievement savedAch){
            ach.State = savedAch.State;
            ach.CurrentSteps = savedAch.CurrentSteps;
            ach.LastUpdatedTimestamp = savedAch.LastUpdatedTimestamp;
        }

        /// <summary>
        /// The saved list then holds the changed entry itself, and GameState writes it soon after.
        /// </summary>
        public void UpdateSavedState(Achievement ach){
            System.Collections.Generic.List<Achievement> saved = GameState.Instance.Data.Achievements;
            Achievement savedAch = GetAchievementSavedState(ach.ID);
            if(savedAch != null){
                saved[saved.IndexOf(savedAch)] = ach;
            } else {
                saved.Add(ach);
            }
            GameState.Instance.NotifySaveState();
        }
    }
}
