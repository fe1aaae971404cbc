/*
 * Loads voice-over audio clips for each gentleman id from Resources folders under VO/<id>, grouped
 * by sentence part, and serves them. The Instance getter creates a persistent manager on first use
 * and, when VO is enabled, loads only the special clips for each gentleman in the list. Load later
 * adds the sentence-part clips, and LoadScene adds scene intros and outros only after that.
 * Getters look up clips by id, fall back from alternative or plural forms to plainer ones, and
 * return null when VO is disabled or nothing matches. Tutorial clips are kept in their own table.
 */
using UnityEngine;
using System.Collections.Generic;

public class VOManager : MonoBehaviour
{
    /// <summary>
    /// Holds one gentleman's clips; FullyLoaded becomes true only after Load has filled the
    /// sentence-part tables, so LoadSpecials on its own leaves it false.
    /// </summary>
    public class VO4Gentelman
    {
        public bool FullyLoaded = false;

        public Dictionary<string, List<AudioClip>> Specials            = new Dictionary<string, List<AudioClip>>();
        public Dictionary<string, AudioClip> Objects                   = new Dictionary<string, AudioClip>();
        public Dictionary<string, AudioClip> Subjects                  = new Dictionary<string, AudioClip>();
        public Dictionary<string, AudioClip> PredicatesSingle          = new Dictionary<string, AudioClip>();
        public Dictionary<string, AudioClip> PredicatesPlural          = new Dictionary<string, AudioClip>();
        public Dictionary<string, AudioClip> VerbphrasesSingle         = new Dictionary<string, AudioClip>();
        public Dictionary<string, AudioClip> VerbphrasesSingleAlternative = new Dictionary<string, AudioClip>();
        public Dictionary<string, AudioClip> VerbphrasesPlural         = new Dictionary<string, AudioClip>();
        public Dictionary<string, AudioClip> VerbphrasesPluralAlternative = new Dictionary<string, AudioClip>();
        public Dictionary<string, AudioClip> Finishers                 = new Dictionary<string, AudioClip>();
        public Dictionary<string, AudioClip> FinishersAlternative      = new Dictionary<string, AudioClip>();
        public Dictionary<string, AudioClip> Conjuctions               = new Dictionary<string, AudioClip>();
        public Dictionary<string, AudioClip> ConjuctionsAlternative    = new Dictionary<string, AudioClip>();

        public Dictionary<string, AudioClip> IntrosOutros              = new Dictionary<string, AudioClip>();

        public void Load(string path)
        {
            Object[] objs;

            // Each object clip is stored as both an object and a subject, so the Subjects folder
            // below only needs to hold overrides; a subject with no clip of its own reuses its
            // object clip.
            objs = Resources.LoadAll(path + "/Objects/Objects");
            foreach (Object o in objs)
            {
                if (GameSettings.Instance.ShowLoadResourceLogs)
                    print("LOADED OBJECT RESOURCE: " + o.name);
                // Add throws on a key that is already present, so Load may run only once per
                // instance; VOManager.Load checks FullyLoaded for this.
                Objects.Add(o.name, (AudioClip)o);
                Subjects.Add(o.name, (AudioClip)o);
            }

            objs = Resources.LoadAll(path + "/Objects/Subjects");
            foreach (Object o in objs)
            {
                if (GameSettings.Instance.ShowLoadResourceLogs)
                    print("LOADED SUBJECT RESOURCE: " + o.name);
                Subjects[o.name] = (AudioClip)o;
            }


            objs = Resources.LoadAll(path + "/Predicates/Single");
            foreach (Object o in objs)
            {
                if (GameSettings.Instance.ShowLoadResourceLogs)
                    print("LOADED PREDICATE SINGLE RESOURCE: " + o.name);
                PredicatesSingle[o.name] = (AudioClip)o;
            }

            objs = Resources.LoadAll(path + "/Predicates/Plural");
            foreach (Object o in objs)
            {
                if (GameSettings.Instance.ShowLoadResourceLogs)
                    print("LOADED PREDICATE PLURAL RESOURCE: " + o.name);
                PredicatesPlural[o.name] = (AudioClip)o;
            }

            objs = Resources.LoadAll(path + "/Verbphrases/Single/Normal");
            foreach (Object o in objs)
            {
                if (GameSettings.Instance.ShowLoadResourceLogs)
                    print("LOADED VERBPHRASE SINGLE RESOURCE: " + o.name);
                // Normal verb phrases also fill the alternative table, and the Alternative folder
                // then overwrites entries by name, so every normal clip has an alternative entry.
                VerbphrasesSingle[o.name] = (AudioClip)o;

                VerbphrasesSingleAlternative[o.name] = (AudioClip)o;
            }

            objs = Resources.LoadAll(path + "/Verbphrases/Single/Alternative");
            foreach (Object o in objs)
            {
                if (GameSettings.Instance.ShowLoadResourceLogs)
                    print("LOADED VERBPHRASE SINGLE ALTERNATIVE RESOURCE: " + o.name);
                VerbphrasesSingleAlternative[o.name] = (AudioClip)o;
            }

            objs = Resources.LoadAll(path + "/Verbphrases/Plural/Normal");
            foreach (Object o in objs)
            {
                if (GameSettings.Instance.ShowLoadResourceLogs)
                    print("LOADED VERBPHRASE PLURAL RESOURCE: " + o.name);
                VerbphrasesPlural[o.name] = (AudioClip)o;

                VerbphrasesPluralAlternative[o.name] = (AudioClip)o;
            }

            objs = Resources.LoadAll(path + "/Verbphrases/Plural/Alternative");
            foreach (Object o in objs)
            {
                if (GameSettings.Instance.ShowLoadResourceLogs)
                    print("LOADED VERBPHRASE PLURAL ALTERNATIVE RESOURCE: " + o.name);
                VerbphrasesPluralAlternative[o.name] = (AudioClip)o;
            }

            // Finishers and conjunctions are not pre-filled this way; their getters fall back to
            // the normal table instead.
            objs = Resources.LoadAll(path + "/Finishers/Normal");
            foreach (Object o in objs)
            {
                if (GameSettings.Instance.ShowLoadResourceLogs)
                    print("LOADED FINISHER RESOURCE: " + o.name);
                Finishers[o.name] = (AudioClip)o;
            }

            objs = Resources.LoadAll(path + "/Finishers/Alternative");
            foreach (Object o in objs)
            {
                if (GameSettings.Instance.ShowLoadResourceLogs)
                    print("LOADED FINISHER ALTERNATIVE RESOURCE: " + o.name);
                FinishersAlternative[o.name] = (AudioClip)o;
            }

            objs = Resources.LoadAll(path + "/Conjuctions/Normal");
            foreach (Object o in objs)
            {
                if (GameSettings.Instance.ShowLoadResourceLogs)
                    print("LOADED CONJUCTION RESOURCE: " + o.name);
                Conjuctions[o.name] = (AudioClip)o;
            }

            objs = Resources.LoadAll(path + "/Conjuctions/Alternative");
            foreach (Object o in objs)
            {
                if (GameSettings.Instance.ShowLoadResourceLogs)
                    print("LOADED CONJUCTION ALTERNATIVE RESOURCE: " + o.name);
                ConjuctionsAlternative[o.name] = (AudioClip)o;
            }

            FullyLoaded = true;
        }

        /// <summary>
        /// Each special category maps to a list of clips, and GetSpecialClip picks one of them at
        /// random.
        /// </summary>
        public void LoadSpecials(string path)
        {
            LoadSpecial("NAME", path + "/NAME");
            LoadSpecial("INTRODUCTION", path + "/INTRODUCTION");
            LoadSpecial("HAHA", path + "/HAHA");
            LoadSpecial("PAIN_SMALL", path + "/PAIN_SMALL");
            LoadSpecial("PAIN_BIG", path + "/PAIN_BIG");
            LoadSpecial("MUMBLE", path + "/MUMBLE");
            LoadSpecial("THINK_SHORT", path + "/THINK_SHORT");
            LoadSpecial("THINK_LONG", path + "/THINK_LONG");
            LoadSpecial("MISTAKE", path + "/MISTAKE");
            LoadSpecial("FALL", path + "/FALL");
        }

        void LoadSpecial(string name, string path)
        {
            List<AudioClip> l = new List<AudioClip>();
            Object[] objs = Resources.LoadAll(path);
            foreach (Object o in objs)
            {
                if (GameSettings.Instance.ShowLoadResourceLogs)
                    print("LOADED SPECIAL " + name + "  RESOURCE: " + o.name);
                l.Add((AudioClip)o);
            }

            // Add throws if the category already exists, so LoadSpecials must run only once per
            // instance; LoadForSelection and Load call it only for new ids.
            Specials.Add(name, l);
        }

        /// <summary>
        /// The intro folder and both outro folders share one table keyed by clip name, so a later
        /// folder overwrites an earlier clip with the same name.
        /// </summary>
        public void LoadScene(string path)
        {
            Object[] objs;

            objs = Resources.LoadAll(path + "/Intro");
            foreach (Object o in objs)
            {
                if (GameSettings.Instance.ShowLoadResourceLogs)
                    print("LOADED INTRO RESOURCE: " + o.name + " " + ((AudioClip)o).length);
                IntrosOutros[o.name] = (AudioClip)o;
            }

            objs = Resources.LoadAll(path + "/Outro/0");
            foreach (Object o in objs)
            {
                if (GameSettings.Instance.ShowLoadResourceLogs)
                    print("LOADED OUTRO 0 RESOURCE: " + o.name);
                IntrosOutros[o.name] = (AudioClip)o;
            }

            objs = Resources.LoadAll(path + "/Outro/1");
            foreach (Object o in objs)
            {
                if (GameSettings.Instance.ShowLoadResourceLogs)
                    print("LOADED OUTRO 1 RESOURCE: " + o.name);
                IntrosOutros[o.name] = (AudioClip)o;
            }
        }
    }

    /// <summary>
    /// Backing field for the singleton; it stays null until Instance is first read.
    /// </summary>
    private static  VOManager            _Instance = null;

    /// <summary>
    /// Keyed by gentleman id; an entry may hold only specials or everything, as its FullyLoaded
    /// flag shows.
    /// </summary>
    public Dictionary<string, VO4Gentelman> VO4Gentelmen = new Dictionary<string, VO4Gentelman>();

    /// <summary>
    /// Creating the manager here loads specials for every listed gentleman, so the first access
    /// does all that loading; DontDestroyOnLoad keeps the manager and its clips across scene loads.
    /// </summary>
    public static VOManager Instance {
        get {
            if (_Instance == null) {
                // Create VO manager
                _Instance = new GameObject("VOManager").AddComponent<VOManager>();

                // With VO disabled, the manager exists but holds no gentleman clips, and most
                // getters return null early.
                if (GameSettings.Instance.EnableVO)
                {
                    foreach(Google2u.GentelmenListRow r in Google2u.GentelmenList.Instance.Rows)
                    {
                        Debug.Log("Load VO for " + r._VO_ID);
                        _Instance.LoadForSelection(r._VO_ID);
                    }
                }

                DontDestroyOnLoad(_Instance);
            }

            return _Instance;
        }
    }

    /// <summary>
    /// Returns false for unknown ids and for ids that have only specials loaded.
    /// </summary>
    bool IsLoaded(string gentelmanId)
    {
        VO4Gentelman vo;
        if(VO4Gentelmen.TryGetValue(gentelmanId, out vo))
        {
            return vo.FullyLoaded;
        }

        return false;
    }

    /// <summary>
    /// For id X this gives VO/X, the root under which the Atoms, Specials and Scenes folders are
    /// read.
    /// </summary>
    public string GetGentelmanVoPath(string gentelmanId)
    {
        return "VO/" + gentelmanId;
    }

    /// <summary>
    /// Registers an id with specials only and does nothing for an id already present, so a later
    /// Load still adds the atom clips.
    /// </summary>
    public void LoadForSelection(string gentelmanId)
    {
        if (VO4Gentelmen.ContainsKey(gentelmanId))
            return;

        VO4Gentelman vo = new VO4Gentelman();
        vo.LoadSpecials(GetGentelmanVoPath(gentelmanId) + "/Specials");
        
        VO4Gentelmen.Add(gentelmanId, vo);
    }

    public void Load(string gentelmanId)
    {
        VO4Gentelman vo;
        if (VO4Gentelmen.TryGetValue(gentelmanId, out vo))
        {
            vo = VO4Gentelmen[gentelmanId];
            // An id known only through LoadForSelection gets its atom clips now; an id that is
            // already fully loaded is left as it is.
            if (!vo.FullyLoaded)
                vo.Load(GetGentelmanVoPath(gentelmanId) + "/Atoms");
        }
        else
        {
            // An unknown id gets its atom clips and specials in one step.
            vo = new VO4Gentelman();
            vo.Load(GetGentelmanVoPath(gentelmanId) + "/Atoms");
            vo.LoadSpecials(GetGentelmanVoPath(gentelmanId) + "/Specials");
            VO4Gentelmen.Add(gentelmanId, vo);
        }
    }

    public void LoadScene(string gentelmanId, string sceneId)
    {
        if (!GameSettings.Instance.EnableVO)
            return;

        // Scene clips are added only for fully loaded ids; an id with only specials is logged as
        // not found.
        if (IsLoaded(gentelmanId))
            VO4Gentelmen[gentelmanId].LoadScene(GetGentelmanVoPath(gentelmanId) + "/Scenes/" + sceneId);
        else
            Debug.Log("VOManager::LoadScene: Gentleman " + gentelmanId + " not found");
    }

    #region Tutorial VO
    public Dictionary<string, AudioClip> VOTutorial = new Dictionary<string, AudioClip>();

    public void LoadTutorial()
    {
        if (!GameSettings.Instance.EnableVO)
            return;

        Debug.Log("VOManager.LoadTutorial starting: " + VOTutorial.Count);
        // Reads the TUTORIAL folder only while the table is empty, so repeated calls reuse the
        // clips already loaded.
        if (VOTutorial.Count == 0)
        {
            UnityEngine.Object[] objs;
            objs = Resources.LoadAll("TUTORIAL");
            foreach (UnityEngine.Object o in objs)
            {
                if (GameSettings.Instance.ShowLoadResourceLogs)
                    print("LOADED INTRO RESOURCE: " + o.name + " " + ((AudioClip)o).length);
                VOTutorial[o.name] = (AudioClip)o;
            }
        }
        Debug.Log("VOManager.LoadTutorial finished: " + VOTutorial.Count);
    }
    #endregion

    #region get getters

    /// <summary>
    /// These getters index VO4Gentelmen directly, so when VO is enabled the gentelmanId must
    /// already be registered or the lookup throws KeyNotFoundException; a missing voId leaves the
    /// clip null.
    /// </summary>
    public AudioClip GetPredicateClip(string gentelmanId, string voId, bool plural)
    {
        AudioClip clip = null;

        if (!GameSettings.Instance.EnableVO)
            return clip;

        if (plural)
        {
            // A plural predicate falls back to the single clip, so for a voId recorded only in
            // single form, plural true returns that single clip.
            if (!VO4Gentelmen[gentelmanId].PredicatesPlural.TryGetValue(voId, out clip))
                VO4Gentelmen[gentelmanId].PredicatesSingle.TryGetValue(voId, out clip);
        }
        else
            VO4Gentelmen[gentelmanId].PredicatesSingle.TryGetValue(voId, out clip);

        return clip;
    }

    public AudioClip GetVerbphraseClip(string gentelmanId, string voId, bool plural, bool alternative)
    {
        AudioClip clip = null;

        if (!GameSettings.Instance.EnableVO)
            return clip;

        // Fallback order: plural alternative to plural, plural to single, and single alternative
        // to single. A plural alternative never reaches the single table, so a voId recorded only
        // in single form returns null there.
        if (plural)
        {
            if (alternative)
            {
                if (!VO4Gentelmen[gentelmanId].VerbphrasesPluralAlternative.TryGetValue(voId, out clip))
                    VO4Gentelmen[gentelmanId].VerbphrasesPlural.TryGetValue(voId, out clip);
            }
            else
            {
                if (!VO4Gentelmen[gentelmanId].VerbphrasesPlural.TryGetValue(voId, out clip))
                    VO4Gentelmen[gentelmanId].VerbphrasesSingle.TryGetValue(voId, out clip);
            }
        }
        else
        {
            if (alternative)
            {
                if (!VO4Gentelmen[gentelmanId].VerbphrasesSingleAlternative.TryGetValue(voId, out clip))
                    VO4Gentelmen[gentelmanId].VerbphrasesSingle.TryGetValue(voId, out clip);
            }
            else
                VO4Gentelmen[gentelmanId].VerbphrasesSingle.TryGetValue(voId, out clip);
        }

        return clip;
    }

    public AudioClip GetObjectClip(string gentelmanId, string voId, bool subject)
    {
        AudioClip clip = null;

        if (!GameSettings.Instance.EnableVO)
            return clip;

        if (subject)
        {
            // A subject lookup tries Subjects first, then Objects; once Load has run, Subjects
            // already holds every object clip.
            if (!VO4Gentelmen[gentelmanId].Subjects.TryGetValue(voId, out clip))
                VO4Gentelmen[gentelmanId].Objects.TryGetValue(voId, out clip);
        }
        else
            VO4Gentelmen[gentelmanId].Objects.TryGetValue(voId, out clip);

        return clip;
    }

    public AudioClip GetFinisherClip(string gentelmanId, string voId, bool alternative)
    {
        AudioClip clip = null;

        if (!GameSettings.Instance.EnableVO)
            return clip;

        if (alternative)
        {
            if (!VO4Gentelmen[gentelmanId].FinishersAlternative.TryGetValue(voId, out clip))
                VO4Gentelmen[gentelmanId].Finishers.TryGetValue(voId, out clip);
        }
        else
            VO4Gentelmen[gentelmanId].Finishers.TryGetValue(voId, out clip);

        return clip;
    }

    public AudioClip GetConnectorClip(string gentelmanId, string voId, bool alternative)
    {
        AudioClip clip = null;

        if (!GameSettings.Instance.EnableVO)
            return clip;

        if (alternative)
        {
            if (!VO4Gentelmen[gentelmanId].ConjuctionsAlternative.TryGetValue(voId, out clip))
                VO4Gentelmen[gentelmanId].Conjuctions.TryGetValue(voId, out clip);
        }
        else
            VO4Gentelmen[gentelmanId].Conjuctions.TryGetValue(voId, out clip);

        return clip;
    }

    public AudioClip GetSpecialClip(string gentelmanId, string name)
    {
        // Specials are keyed in upper case, so the name is upper-cased first. Random.Range with
        // int bounds excludes the upper bound, so the index runs from 0 to Count - 1. This getter
        // does not check EnableVO.
        List<AudioClip> l = VO4Gentelmen[gentelmanId].Specials[name.ToUpper()];
        return l[UnityEngine.Random.Range(0, l.Count)];
    }

    public AudioClip GetTutorialClip(string id)
    {
        // An unknown tutorial id falls back to a random MUMBLE special from a fixed gentleman id.
        if (VOTutorial.ContainsKey(id))
            return VOTutorial[id];
        return GetSpecialClip("John", "MUMBLE");
    }
    #endregion

    /// <summary>
    /// Only logs; calling it through Instance forces the manager to be created and its loading to
    /// run.
    /// </summary>
    public void Touch()
    {
        Debug.Log("VOManager - touch to load assets");
    }
}
