/*
 * Sends achievement changes to a platform service after applying them to the local ATFakeSarver,
 * which stays the source of the progress that gets reported. ATMacAppStoreMethods reports through
 * Unity's Social API as a percentage. ATMobileMethods reports through CloudOnce, turning each
 * local id into a CloudOnce identifier by reading the static property of the same name on the
 * Achievements class by reflection. Incremental calls update FakeServer first and then read its
 * CurrentSteps and TotalSteps, so the service receives the clamped totals after the update. The
 * Achievements class holds one UnifiedAchievement per supported id, so ids passed to the mobile
 * path must match one of its property names exactly.
 */
using UnityEngine;
using System;
using System.Reflection;

using ATAchievements;

using Trollpants.CloudOnce;
using Trollpants.CloudOnce.Internal;

/// <summary>
/// Game Center path through Social; revealing changes only the local state and is not reported.
/// </summary>
public class ATMacAppStoreMethods : ATMethods
{
    /// <summary>
    /// Must be assigned before any change method is called, since those methods use it directly;
    /// the getters return null when it is unassigned.
    /// </summary>
    public ATFakeSarver FakeServer;
    /// <summary>
    /// Prepended to each local id to form the identifier sent to Social.ReportProgress, so a local
    /// id X is reported as grp.X.
    /// </summary>
    private String Prefix = "grp.";
    public override void Ini(){
        base.Ini();
    }

    public override System.Collections.Generic.List<Achievement> GetAllAchievements(){
        if(FakeServer){
            return FakeServer.GetAllAchievements();
        }        
        return null;
    }

    public override Achievement GetAchievement(string id){
        if(FakeServer){
            return FakeServer.GetAchievement(id);
        }
        return null;
    }

    public override void IncrementAchievement(string id, int numSteps){
        base.IncrementAchievement(id, numSteps);

        // The local update runs first so that the progress reported below reflects the clamped
        // step count, or the unchanged count of an already unlocked entry.
        FakeServer.IncrementAchievement(id, numSteps);
        Achievement ach = FakeServer.GetAchievement(id);
        if(ach != null){   
            // Progress is sent as a percentage: 3 of 4 steps gives 3.0 / 4.0 * 100.0 = 75.0, and a
            // filled achievement gives 100.0. The casts make this a floating-point division. The
            // callback only logs whether the report succeeded.
            Social.ReportProgress(Prefix + id, ((double)ach.CurrentSteps / (double)ach.TotalSteps) * 100.0, (bool result) => {
                
                     Debug.Log(result ? "Reported achievement" : "Failed to report achievement");
                         });
        }
    }

    public override void RevealAchievement(string id){
        base.RevealAchievement(id);

        // No Social call is made here, so revealing is tracked locally only.
        FakeServer.RevealAchievement(id);
    }

    public override void SetStepsAchievement(string id, int numSteps){
        base.SetStepsAchievement(id, numSteps);

        // SetStepsAchievement may lower CurrentSteps locally, and the value reported is whatever
        // the local entry holds afterwards.
        FakeServer.SetStepsAchievement(id, numSteps);
        Achievement ach = FakeServer.GetAchievement(id);
        if(ach != null){
            Social.ReportProgress(Prefix + id, ((double)ach.CurrentSteps / (double)ach.TotalSteps) * 100.0, (bool result) => {
                
                     Debug.Log(result ? "Reported achievement" : "Failed to report achievement");
                         });
        }
    }

    public override void UnlockAchievement(string id){
        base.UnlockAchievement(id);

        FakeServer.UnlockAchievement(id);
        // 100.0 is reported even when the local lookup found no entry or the id failed the type
        // check, since the report does not depend on the local result.
        Social.ReportProgress(Prefix + id, 100.0, (bool result) => {
            
            Debug.Log(result ? "Reported achievement" : "Failed to report achievement");
        });
    }

    public override void DisplayAchievements(){
        base.DisplayAchievements();
        
        // Opens the platform's achievement UI through Social; the local list is not used here.
        Social.ShowAchievementsUI();
    }

} //----- end of ATMacAppStoreMethods


/// <summary>
/// CloudOnce path; unlike the Game Center path, it also reveals on the service and starts sign-in
/// before showing the overlay.
/// </summary>
public class ATMobileMethods : ATMethods
{
    public ATFakeSarver FakeServer;

    public override void Ini(){
        base.Ini();
    }

    public override System.Collections.Generic.List<Achievement> GetAllAchievements(){
        if(FakeServer){
            return FakeServer.GetAllAchievements();
        }
        return null;
    }

    public override Achievement GetAchievement(string id){
        if(FakeServer){
            return FakeServer.GetAchievement(id);
        }        
        return null;
    }

    public override void IncrementAchievement(string id, int numSteps){
        base.IncrementAchievement(id, numSteps);

        // Updates locally first so that the step counts passed to CloudOnce are the clamped values
        // after this call.
        FakeServer.IncrementAchievement(id, numSteps);
        Achievement ach = FakeServer.GetAchievement(id);

        // Reflection maps the local id to a property on the Achievements class: an id of MIC_DROP
        // reads Achievements.MIC_DROP and yields its UnifiedAchievement, whose ID goes to
        // CloudOnce. The id must match a public static property name exactly, including case.
        Type type = typeof(Achievements);

        //for finding IDs from data in CloudOnce with static field in type 
        PropertyInfo pi = type.GetProperty(id);
        MethodInfo mi = pi.GetGetMethod();
        // Invoke takes null as the target because the getter is static, and null arguments because
        // it has no parameters.
        UnifiedAchievement val = (UnifiedAchievement) mi.Invoke(null, null);

        if (ach != null){
            // CloudOnce receives absolute current and total steps rather than a delta, so the same
            // call also serves SetStepsAchievement.
            Trollpants.CloudOnce.Cloud.Achievements.IncrementAchievement(val.ID, ach.CurrentSteps, ach.TotalSteps);
        }
    }

    public override void RevealAchievement(string id){
        base.RevealAchievement(id);

        Type type = typeof(Achievements);

        //for finding IDs from data in CloudOnce with static field in type 
        PropertyInfo pi = type.GetProperty(id);
        MethodInfo mi = pi.GetGetMethod();
        UnifiedAchievement val = (UnifiedAchievement) mi.Invoke(null, null);
        
        // The service is told before the local state changes; the local reveal still only moves
        // HIDDEN to REVEALED.
        Trollpants.CloudOnce.Cloud.Achievements.RevealAchievement(val.ID);
        
		FakeServer.RevealAchievement(id);
    }

    public override void SetStepsAchievement(string id, int numSteps){
        base.SetStepsAchievement(id, numSteps);

        FakeServer.SetStepsAchievement(id, numSteps);
        Achievement ach = FakeServer.GetAchievement(id);
        Type type = typeof(Achievements);

        //for finding IDs from data in CloudOnce with static field in type 
        PropertyInfo pi = type.GetProperty(id);
        MethodInfo mi = pi.GetGetMethod();
        UnifiedAchievement val = (UnifiedAchievement) mi.Invoke(null, null);

        if (ach != null)
        {
            // Same absolute report as in IncrementAchievement, so a lowered local step count is
            // sent as the lower value.
            Trollpants.CloudOnce.Cloud.Achievements.IncrementAchievement(val.ID, ach.CurrentSteps, ach.TotalSteps);
        }
    }

    public override void UnlockAchievement(string id){
        base.UnlockAchievement(id);

        Type type = typeof(Achievements);

        //for finding IDs from data in CloudOnce with static field in type 
        PropertyInfo pi = type.GetProperty(id);
        MethodInfo mi = pi.GetGetMethod();
        UnifiedAchievement val = (UnifiedAchievement) mi.Invoke(null, null);

        // Reported to CloudOnce before the local unlock; this call does not depend on the local
        // type check.
        Trollpants.CloudOnce.Cloud.Achievements.UnlockAchievement(val.ID);
        FakeServer.UnlockAchievement(id);
    }

    public override void DisplayAchievements(){
        base.DisplayAchievements();

        //----login to cloud once
        if (!Trollpants.CloudOnce.Cloud.IsSignedIn){
            // Sign-in is started only when no player is signed in.
            Trollpants.CloudOnce.Cloud.SignIn();
        }

        //---show achievement overlay
        Trollpants.CloudOnce.Cloud.Achievements.ShowOverlay();
    }

   
} //----- end of ATMobileMethods


namespace Trollpants.CloudOnce	
{	
	/// <summary>	
	/// Actual, concrete wrapper methods for all achievements of the project.	
	/// </summary>	
	public static class Achievements	
	{	
		/// <summary>
		/// Each entry passes the same text as both constructor arguments; the property names below
		/// are what the reflection lookup in ATMobileMethods matches against.
		/// </summary>
		private static readonly Trollpants.CloudOnce.Internal.UnifiedAchievement s_iTS_ELEMENTARY = new Trollpants.CloudOnce.Internal.UnifiedAchievement("ITS_ELEMENTARY", "ITS_ELEMENTARY");	
		private static readonly Trollpants.CloudOnce.Internal.UnifiedAchievement s_fAMILY_MATTERS = new Trollpants.CloudOnce.Internal.UnifiedAchievement("FAMILY_MATTERS", "FAMILY_MATTERS");	
		private static readonly Trollpants.CloudOnce.Internal.UnifiedAchievement s_wHAT_ARE_YOU_DOING_IN_ENGLAND = new Trollpants.CloudOnce.Internal.UnifiedAchievement("WHAT_ARE_YOU_DOING_IN_ENGLAND", "WHAT_ARE_YOU_DOING_IN_ENGLAND");	
		private static readonly Trollpants.CloudOnce.Internal.UnifiedAchievement s_dIRTY_HUNGARIAN_PHRASEBOOK = new Trollpants.CloudOnce.Internal.UnifiedAchievement("DIRTY_HUNGARIAN_PHRASEBOOK", "DIRTY_HUNGARIAN_PHRASEBOOK");	
		private static readonly Trollpants.CloudOnce.Internal.UnifiedAchievement s_tHE_B_WORD = new Trollpants.CloudOnce.Internal.UnifiedAchievement("THE_B_WORD", "THE_B_WORD");	
		private static readonly Trollpants.CloudOnce.Internal.UnifiedAchievement s_hOW_DO_YOU_DO_FELLOW_KIDS = new Trollpants.CloudOnce.Internal.UnifiedAchievement("HOW_DO_YOU_DO_FELLOW_KIDS", "HOW_DO_YOU_DO_FELLOW_KIDS");	
		private static readonly Trollpants.CloudOnce.Internal.UnifiedAchievement s_cLASSIC = new Trollpants.CloudOnce.Internal.UnifiedAchievement("CLASSIC", "CLASSIC");	
		private static readonly Trollpants.CloudOnce.Internal.UnifiedAchievement s_nO_YOU_ARE = new Trollpants.CloudOnce.Internal.UnifiedAchievement("NO_YOU_ARE", "NO_YOU_ARE");	
		private static readonly Trollpants.CloudOnce.Internal.UnifiedAchievement s_sAY_NO_MORE = new Trollpants.CloudOnce.Internal.UnifiedAchievement("SAY_NO_MORE", "SAY_NO_MORE");	
		private static readonly Trollpants.CloudOnce.Internal.UnifiedAchievement s_sPARKING_CONTROVERSY = new Trollpants.CloudOnce.Internal.UnifiedAchievement("SPARKING_CONTROVERSY", "SPARKING_CONTROVERSY");	
		private static readonly Trollpants.CloudOnce.Internal.UnifiedAchievement s_i_KNOW_INSULTS = new Trollpants.CloudOnce.Internal.UnifiedAchievement("I_KNOW_INSULTS", "I_KNOW_INSULTS");	
		private static readonly Trollpants.CloudOnce.Internal.UnifiedAchievement s_mIC_DROP = new Trollpants.CloudOnce.Internal.UnifiedAchievement("MIC_DROP", "MIC_DROP");	
		private static readonly Trollpants.CloudOnce.Internal.UnifiedAchievement s_lEARN_THE_MEANING_OF_LIFE = new Trollpants.CloudOnce.Internal.UnifiedAchievement("LEARN_THE_MEANING_OF_LIFE", "LEARN_THE_MEANING_OF_LIFE");	
		private static readonly Trollpants.CloudOnce.Internal.UnifiedAchievement s_hIGH_FIVE = new Trollpants.CloudOnce.Internal.UnifiedAchievement("HIGH_FIVE", "HIGH_FIVE");	
		private static readonly Trollpants.CloudOnce.Internal.UnifiedAchievement s_dONT_TELL_A_SOUL = new Trollpants.CloudOnce.Internal.UnifiedAchievement("DONT_TELL_A_SOUL", "DONT_TELL_A_SOUL");	
		private static readonly Trollpants.CloudOnce.Internal.UnifiedAchievement s_mMMMONSTER_INSULT = new Trollpants.CloudOnce.Internal.UnifiedAchievement("MMMMONSTER_INSULT", "MMMMONSTER_INSULT");	
		private static readonly Trollpants.CloudOnce.Internal.UnifiedAchievement s_tHE_NUMBER_OF_THE_BEAST = new Trollpants.CloudOnce.Internal.UnifiedAchievement("THE_NUMBER_OF_THE_BEAST", "THE_NUMBER_OF_THE_BEAST");	
		private static readonly Trollpants.CloudOnce.Internal.UnifiedAchievement s_iT_GETS_BORING_AFTER_AN_HOUR = new Trollpants.CloudOnce.Internal.UnifiedAchievement("IT_GETS_BORING_AFTER_AN_HOUR", "IT_GETS_BORING_AFTER_AN_HOUR");	
		
		/// <summary>
		/// Each property only returns its cached instance, so reflection always gets the same
		/// object for a given name.
		/// </summary>
		public static Trollpants.CloudOnce.Internal.UnifiedAchievement ITS_ELEMENTARY	
		{	
			get {	
				return s_iTS_ELEMENTARY;	
			}	
		}	
		public static Trollpants.CloudOnce.Internal.UnifiedAchievement FAMILY_MATTERS	
		{	
			get {	
				return s_fAMILY_MATTERS;	
			}	
		}	
		public static Trollpants.CloudOnce.Internal.UnifiedAchievement WHAT_ARE_YOU_DOING_IN_ENGLAND	{	
			get {	
				return s_wHAT_ARE_YOU_DOING_IN_ENGLAND;	
			}	
		}	
		public static Trollpants.CloudOnce.Internal.UnifiedAchievement DIRTY_HUNGARIAN_PHRASEBOOK	{	
			get {	
				return s_dIRTY_HUNGARIAN_PHRASEBOOK;	
			}	
		}	
		public static Trollpants.CloudOnce.Internal.UnifiedAchievement THE_B_WORD	{	
			get {	
				return s_tHE_B_WORD;	
			}	
		}	
		public static Trollpants.CloudOnce.Internal.UnifiedAchievement HOW_DO_YOU_DO_FELLOW_KIDS	{	
			get {	
				return s_hOW_DO_YOU_DO_FELLOW_KIDS;	
			}	
		}	
		public static Trollpants.CloudOnce.Internal.UnifiedAchievement CLASSIC	{	
			get {	
				return s_cLASSIC;	
			}	
		}	
		public static Trollpants.CloudOnce.Internal.UnifiedAchievement NO_YOU_ARE	{	
			get {	
				return s_nO_YOU_ARE;	
			}	
		}	
		public static Trollpants.CloudOnce.Internal.UnifiedAchievement SAY_NO_MORE	{	
			get {	
				return s_sAY_NO_MORE;	
			}	
		}	
		public static Trollpants.CloudOnce.Internal.UnifiedAchievement SPARKING_CONTROVERSY	{	
			get {	
				return s_sPARKING_CONTROVERSY;	
			}	
		}	
		public static Trollpants.CloudOnce.Internal.UnifiedAchievement I_KNOW_INSULTS	{	
			get {	
				return s_i_KNOW_INSULTS;	
			}	
		}	
		public static Trollpants.CloudOnce.Internal.UnifiedAchievement MIC_DROP	{	
			get {	
				return s_mIC_DROP;	
			}	
		}	
		public static Trollpants.CloudOnce.Internal.UnifiedAchievement LEARN_THE_MEANING_OF_LIFE	{	
			get {	
				return s_lEARN_THE_MEANING_OF_LIFE;	
			}	
		}	
		public static Trollpants.CloudOnce.Internal.UnifiedAchievement HIGH_FIVE	{	
			get {	
				return s_hIGH_FIVE;	
			}	
		}	
		public static Trollpants.CloudOnce.Internal.UnifiedAchievement DONT_TELL_A_SOUL	{	
			get {	
				return s_dONT_TELL_A_SOUL;	
			}	
		}	
		public static Trollpants.CloudOnce.Internal.UnifiedAchievement MMMMONSTER_INSULT	{	
			get {	
				return s_mMMMONSTER_INSULT;	
			}	
		}	
		public static Trollpants.CloudOnce.Internal.UnifiedAchievement THE_NUMBER_OF_THE_BEAST	{	
			get {	
				return s_tHE_NUMBER_OF_THE_BEAST;	
			}	
		}	
		public static Trollpants.CloudOnce.Internal.UnifiedAchievement IT_GETS_BORING_AFTER_AN_HOUR	{	
			get {	
				return s_iT_GETS_BORING_AFTER_AN_HOUR;	
			}	
		}	
	}	
}
