/*
 * NGAtomManager turns spreadsheet rows and JSON value matrices into word "atoms", deals them each
 * round into two player hands and a shared cloud, tracks each player's sentence text and which
 * atom types may come next, and scores the sentences. CreateSingleton runs Load once. PrepareGame
 * then builds the per-game pools and the per-player arrays that the round methods index, so it has
 * to run before OnRoundBegin. Hands and cloud both draw from one shared per-round pool, and
 * ValidateUnusedAtoms decides which picks leave it. Scoring checks per-atom override tables first
 * and falls back to group-level defaults.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class NGAtomManager  : AtomManager 
{
	/// <summary>
	/// Default verbphrase scores, as object group to verbphrase ID to score. LoadAtoms creates one
	/// key per object group, and LoadAtomsValue fills only rows whose ID matches one of those
	/// groups.
	/// </summary>
	private Dictionary< string, Dictionary< string, int>> Values = new Dictionary< string, Dictionary< string, int>>();
	/// <summary>
	/// Default clause scores, as object group to predicate ID to subject group to score. LoadAtoms
	/// builds the first two levels, and LoadObject2Predicate2SubjectValue fills the innermost
	/// dictionaries.
	/// </summary>
	private Dictionary< string, Dictionary< string, Dictionary< string, int>>> Object2Predicate2SubjectValue = new Dictionary< string, Dictionary< string, Dictionary< string, int>>>();

	/// <summary>
	/// Per-object overrides keyed by object atom ID instead of group. GetScore checks them first,
	/// and cells equal to -1 are never stored, so those pairs fall back to Values.
	/// </summary>
	private Dictionary< string, Dictionary< string, int>> CustomValues = new Dictionary< string, Dictionary< string, int>>();
	/// <summary>
	/// Per-object overrides for object, predicate and subject scores: object atom ID to predicate
	/// ID to subject atom ID. As in CustomValues, -1 cells are left out so they fall back to the
	/// group table.
	/// </summary>
	private Dictionary< string, Dictionary< string, Dictionary< string, int>>> CustomObject2Predicate2SubjectValue = new Dictionary< string, Dictionary< string, Dictionary< string, int>>>();

	/// <summary>
	/// Scene name to atom ID to atom. PrepareGame merges only the active scene's entry into Atoms,
	/// or every entry in the testgrammar scene.
	/// </summary>
	private Dictionary<string, Dictionary<string, Atom>> SceneAtoms = new Dictionary<string, Dictionary<string, Atom>>();
	/// <summary>
	/// Atoms keyed by their GentelmanRestricted value. They reach a hand only through the
	/// per-player lists below or AddToCurrentHand, never through the shared pool.
	/// </summary>
	private Dictionary<string, Dictionary<string, Atom>> GentelmanAtoms = new Dictionary<string, Dictionary<string, Atom>>();
	/// <summary>
	/// One list per player, holding that player's gentelman atoms with each atom repeated Count
	/// times. PrepareGame rebuilds them.
	/// </summary>
	private List<Atom>[] GentelmanAtomsMultiplied = new List<Atom>[2];
	/// <summary>
	/// Per-round copies of GentelmanAtomsMultiplied. GenerateRandomHand draws from them and removes
	/// from them. OnRoundBegin refills them and OnRoundEnd empties them.
	/// </summary>
	private List<Atom>[] GentelmanThisRoundUnusedAtoms = new List<Atom>[2];

	/// <summary>
	/// Connector atoms are kept out of the shared pool. AddConnector picks from this list with
	/// replacement, so the same connector can be dealt any number of times.
	/// </summary>
	private List<Atom> Connectors = new List<Atom>();

	/// <summary>
	/// Scratch buckets that GenerateRandomCloud refills from the pool each call, split by atom
	/// type, so it can meet a minimum count per type.
	/// </summary>
	private List<Atom> CloudObjects = new List<Atom>();
	private List<Atom> CloudVerbphrases = new List<Atom>();
	private List<Atom> CloudPredicates = new List<Atom>();
	private List<Atom> CloudConnectors = new List<Atom>();

	/// <summary>
	/// One map per player from object ID to the streak stored by UpdateCombos. GetCombo turns a
	/// stored value into a multiplier of value plus one.
	/// </summary>
	private Dictionary<string, int>[] ComboObjects;
	private Dictionary<string, int> TempCombo;

	/// <summary>
	/// Per player, set once a predicate has been chosen. Only OnRoundEnd clears it, when the
	/// sentence is not carried over. It decides whether an object may be followed by a finisher or
	/// by a predicate or verbphrase.
	/// </summary>
	private bool[] PredicateContext;
	
	/// <summary>
	/// True only in the testgrammar scene. There all scene atoms are loaded, scoring skips every
	/// multiplier, and finishers always use their main Text.
	/// </summary>
	private bool TestGrammar = false;


	/// <summary>
	/// Does nothing if an instance already exists. Otherwise it creates the manager, loads all
	/// data, and marks the object to survive scene loads. The atoms created in Load are parented
	/// under this object, so they persist with it.
	/// </summary>
	public static void CreateSingleton()
	{
		if (AtomManager._Instance != null)
			return;


		AtomManager._Instance = new GameObject("AtomManager").AddComponent<NGAtomManager>();
		AtomManager._Instance.Load();
		GameObject.DontDestroyOnLoad(AtomManager._Instance);
	}

	public NGAtomManager ()
	{
	}

	/// <summary>
	/// The order matters. LoadAtoms creates the group and predicate keys that the two later loaders
	/// fill, and both skip default rows whose keys are missing, so loading them first would drop
	/// every default score.
	/// </summary>
	public override void Load ()
	{
		LoadAtoms();
		LoadAtomsValue();
		LoadObject2Predicate2SubjectValue();
	}

	/// <summary>
	/// Creates one GameObject with an Atom component per spreadsheet row and files each atom under
	/// exactly one place: FailAtoms, SceneAtoms, GentelmanAtoms or CoreAtoms. Scene restriction is
	/// checked before gentelman restriction. CoreAtoms is keyed by row name, while the restricted
	/// dictionaries are keyed by atom ID. A repeated key within one dictionary makes Add throw.
	/// </summary>
	private void LoadAtoms()
	{
		AllAtomsMultiplied = new List<Atom>();

		List<Atom> predicateAtoms = new List<Atom> ();
		HashSet<string> objectGroups = new HashSet<string> ();

		for (int i = 0; i < Google2u.AtomsList.Instance.Rows.Count; i++)
		{
			string rowName = Google2u.AtomsList.Instance.rowNames[i];

			GameObject go = new GameObject();
			Atom a = go.AddComponent<Atom>();
			a.SetAtom(rowName, Google2u.AtomsList.Instance.Rows[i]);

			// Parenting to the manager keeps each atom alive across scene loads, along with the
			// singleton object.
			a.transform.SetParent(this.gameObject.transform);

			if(!a.IsFail())
			{
				if(a.IsSceneRestricted())
				{
					if(!SceneAtoms.ContainsKey(a.SceneRestricted))
					{
						SceneAtoms[a.SceneRestricted] = new Dictionary<string, Atom>();
					}
					SceneAtoms[a.SceneRestricted].Add(a.ID, a);
				}
				else if(a.IsGentelmanRestricted())
				{
					if(!GentelmanAtoms.ContainsKey(a.GentelmanRestricted))
					{
						GentelmanAtoms[a.GentelmanRestricted] = new Dictionary<string, Atom>();
					}
					GentelmanAtoms[a.GentelmanRestricted].Add(a.ID, a);
				}
				else
				{
					CoreAtoms.Add(rowName, a);
				}

				// Groups and predicates are collected from restricted atoms too, so the score
				// matrices also have slots for scene and gentelman atoms.
				if(a.IsObject())
				{
					objectGroups.Add(a.Group);
				}
				else if(a.IsPredicate())
				{
					predicateAtoms.Add(a);
				}
			}
			else
			{
				Debug.Log("Adding FAIL atom");
				FailAtoms.Add(a);
			}
		}

		// Configure Object2Predicate2SubjectValue, it is a matrix that contains predefined score
		foreach (string objectGroup in objectGroups) 
		{
			// Every object group gets an empty subject dictionary for every predicate. For
			// example, 2 groups and 3 predicates give 6 empty dictionaries, waiting for
			// LoadObject2Predicate2SubjectValue.
			Dictionary<string, Dictionary<string, int>> predicateValues = new Dictionary<string, Dictionary<string, int>>();

			foreach (Atom p in predicateAtoms) 
			{
				predicateValues.Add(p.ID, new Dictionary<string, int>());
			}

			Object2Predicate2SubjectValue.Add(objectGroup, predicateValues);
			Values.Add(objectGroup, new Dictionary<string, int>());
		}

		objectGroups.Clear();
		predicateAtoms.Clear();
	}

	private void LoadAtoms(string sceneId)
	{
		Debug.Log("LoadAtoms from " + sceneId);
		TextAsset jsonFileText = Resources.Load("JSON/Scenes/" + sceneId + "/AtomsList/AtomsList") as TextAsset;
		JSONObject node = new JSONObject(jsonFileText.text);
		JSONObject rows = node.GetField("AtomsListRow");
		foreach(JSONObject row in rows.list)
		{
			GameObject go = new GameObject();
			Atom a = go.AddComponent<Atom>();
			a.SetAtom(row);
		}
	}

	/// <summary>
	/// Reads the override matrix first, then the default matrix. Rows that repeat an ID merge into
	/// one dictionary, but a verbphrase key that repeats under the same ID makes Add throw.
	/// </summary>
	private void LoadAtomsValue()
	{
		Debug.Log("LoadAtomsValue: ");
		TextAsset jsonFileText = Resources.Load ("JSON/CustomAtomsValueMatrix/CustomAtomsValueMatrix") as TextAsset; 
		JSONObject node = new JSONObject(jsonFileText.text);
		JSONObject rows = node.GetField("CustomAtomsValueMatrixRow");
		foreach(JSONObject row in rows.list)
		{
			Dictionary<string, int> subjectValues;
			if (!CustomValues.TryGetValue(row.GetField("ID").str, out subjectValues)) 
			{
				subjectValues = new Dictionary<string, int>();
				CustomValues.Add(row.GetField("ID").str, subjectValues);
			}

			// Starts at 1 because the loop treats field 0 of each row as the ID column. Every
			// later key is taken as a verbphrase ID.
			for (int i = 1; i < row.keys.Count; ++i)
			{
				int score = (int)row.list[i].i;
				if (score != -1) 
				{
					subjectValues.Add(row.keys[i], score);
				}
			}
		}

		// Default rows apply only when their ID is an object group found by LoadAtoms. Here -1
		// values are stored as they are, with no filtering.
		jsonFileText = Resources.Load ("JSON/AtomsValueMatrix/AtomsValueMatrix") as TextAsset;
		node = new JSONObject(jsonFileText.text);
		rows = node.GetField("AtomsValueMatrixRow");
		foreach(JSONObject row in rows.list)
		{
			Dictionary<string, int> subjectValues;
			if (Values.TryGetValue(row.GetField("ID").str, out subjectValues))
			{
				for (int i = 1; i < row.keys.Count; ++i)
				{
					subjectValues.Add(row.keys[i], (int)row.list[i].i);
				}
			}
		}
	}
	
	/// <summary>
	/// Same two-pass pattern as LoadAtomsValue, but with two leading columns, ID and PREDICATE, so
	/// score columns start at index 2. In the override file, missing outer levels are created on
	/// demand.
	/// </summary>
	private void LoadObject2Predicate2SubjectValue()
	{
		Debug.Log("LoadObject2Predicate2SubjectValue: ");
		TextAsset jsonFileText = Resources.Load ("JSON/CustomO2P2SValueMatrix/CustomO2P2SValueMatrix") as TextAsset; 
		JSONObject node = new JSONObject(jsonFileText.text);
		JSONObject rows = node.GetField("CustomO2P2SValueMatrixRow");
		foreach(JSONObject row in rows.list)
		{
			Dictionary<string, Dictionary<string, int>> predicateValues;
			if (!CustomObject2Predicate2SubjectValue.TryGetValue(row.GetField("ID").str, out predicateValues)) 
			{
				predicateValues = new Dictionary<string, Dictionary<string, int>>();
				CustomObject2Predicate2SubjectValue[row.GetField("ID").str] = predicateValues;
			}

			Dictionary<string, int> subjectValues;
			if(!predicateValues.TryGetValue(row.GetField("PREDICATE").str, out subjectValues))
			{
				subjectValues = new Dictionary<string, int>();
				predicateValues[row.GetField("PREDICATE").str] = subjectValues;
			}

			for (int i = 2; i < row.keys.Count; ++i)
			{
				int score = (int)row.list[i].i;
				if (score != -1) 
				{
					subjectValues.Add(row.keys[i], score);
				}
			}
		}

		// A default row is used only when both its object group and its predicate exist in the
		// skeleton from LoadAtoms. Rows for predicates that were not loaded as atoms are dropped.
		jsonFileText = Resources.Load ("JSON/O2P2SValueMatrix/O2P2SValueMatrix") as TextAsset;
		node = new JSONObject(jsonFileText.text);
		rows = node.GetField("O2P2SValueMatrixRow");
		
		foreach(JSONObject row in rows.list)
		{
			Dictionary<string, Dictionary<string, int>> predicateValues;
			Dictionary<string, int> subjectValues;
			if (Object2Predicate2SubjectValue.TryGetValue (row.GetField("ID").str, out predicateValues) && predicateValues.TryGetValue (row.GetField("PREDICATE").str, out subjectValues))
			{
				for (int i = 2; i < row.keys.Count; ++i)
				{
					subjectValues.Add(row.keys[i], (int)row.list[i].i);
				}
			}
		}
	}

	/// <summary>
	/// Resets all per-game state. Atoms becomes the core atoms plus scene atoms. AllAtomsMultiplied
	/// gets each non-connector atom repeated Count times, so an atom with Count 3 is three times as
	/// likely to be drawn. Connectors go to their own list, and each player's gentelman list is
	/// built from the ids in GameSettings.
	/// </summary>
	public override void PrepareGame()
	{
		base.PrepareGame();

		PredicateContext = new bool[2];
		PredicateContext[0] = false;
		PredicateContext[1] = false;

		ComboObjects = new Dictionary<string, int>[2];
		ComboObjects[0] = new Dictionary<string, int>();
		ComboObjects[1] = new Dictionary<string, int>();
		TempCombo = new Dictionary<string, int>();

		Atoms.Clear ();
		Atoms.Merge (CoreAtoms);

		TestGrammar = SceneManager.GetActiveScene ().name.Equals("testgrammar");

		if (TestGrammar)
		{
			foreach (Dictionary<string, Atom> dictionary in SceneAtoms.Values) 
			{
				Atoms.Merge(dictionary);
			}
		}
		else if (SceneAtoms.ContainsKey(SceneController.Instance.SceneName))
		{
			Atoms.Merge(SceneAtoms[SceneController.Instance.SceneName]);
	    }

		// These lists are fields reused across games, so they are emptied before being rebuilt,
		// which keeps copies from piling up.
		AllAtomsMultiplied.Clear();
		Connectors.Clear();
		foreach(Atom atom in Atoms.Values)
		{
			if(atom.IsConnector())
			{
				Connectors.Add(atom);
			}
			else
			{
				for(int j = 0; j < atom.Count; ++j)
				{
					AllAtomsMultiplied.Add(atom);

				}
			}
		}
		
		GentelmanAtomsMultiplied [0] = new List<Atom> ();
		FillGentelmanAtoms (GameSettings.Instance.GentelmanOneId, GentelmanAtomsMultiplied [0]);
		GentelmanAtomsMultiplied [1] = new List<Atom> ();
		FillGentelmanAtoms (GameSettings.Instance.GentelmanTwoId, GentelmanAtomsMultiplied [1]);
		
		GentelmanThisRoundUnusedAtoms [0] = new List<Atom> ();
		GentelmanThisRoundUnusedAtoms [1] = new List<Atom> ();
	}

	/// <summary>
	/// Adds each of the gentelman's atoms Count times. An id with no entry leaves the list empty,
	/// so that player draws only from the shared pool.
	/// </summary>
	private void FillGentelmanAtoms(string gentelmanId, List<Atom> atomsMultiplayed)
	{
		if(GentelmanAtoms.ContainsKey(gentelmanId))
		{
			foreach(KeyValuePair<string, Atom> gentelmanAtom in GentelmanAtoms[gentelmanId])
			{
				for(int j = 0; j < gentelmanAtom.Value.Count; ++j)
				{
					atomsMultiplayed.Add(gentelmanAtom.Value);
				}
			}
		}
	}

	/// <summary>
	/// Refills the round pools from the full multiplied lists, deals two atoms to each hand, then
	/// builds a nine-atom cloud. Hands are dealt first, so the cloud draws from what is left. A
	/// sentence carried over from last round keeps the valid types that OnRoundEnd computed; only
	/// empty sentences are reset to start with an object or continuation.
	/// </summary>
	public override void OnRoundBegin(List<string> cloudToSet = null, List<string> leftHandToSet = null, List<string> rightHandToSet = null, bool limitContinuation = false)
	{
		for(int i = 0; i < ValidNextAtomTypes.Length; ++i)
		{
			if(CurrentSentences[i].Atoms.Count == 0)
			{
				ValidNextAtomTypes[i].Add(Atom.AtomType.OBJECT);
				ValidNextAtomTypes[i].Add(Atom.AtomType.CONTINUATION);

			}
		}

		// GetRange hands AddRange a separate list, so later removals from the pool never touch
		// AllAtomsMultiplied.
		ThisRoundUnusedAtoms.AddRange(AllAtomsMultiplied.GetRange(0, AllAtomsMultiplied.Count));
		GentelmanThisRoundUnusedAtoms [0].AddRange (GentelmanAtomsMultiplied [0]);
		GentelmanThisRoundUnusedAtoms [1].AddRange (GentelmanAtomsMultiplied [1]);

		// Sudden death resets combo streaks and removes every continuation from the pool, so no
		// sentence can be carried into another round.
		if (GameBaseController.Instance.IsSuddenDeath ())
		{
			ComboObjects[0].Clear();
			ComboObjects[1].Clear();
			ThisRoundUnusedAtoms.RemoveAll (x => x.IsContinuation());
		}

		if (GameSettings.Instance.IsTwitch ())
		{
			ThisRoundUnusedAtoms.RemoveAll( x => x.IsContinuation());
		}

		GenerateRandomHand(0, 2, leftHandToSet);
		GenerateRandomHand(1, 2, rightHandToSet);

		// Minimums for the generated cloud: 3 objects, 1 verbphrase, 3 predicates and 1 connector,
		// out of 9. A preset list of fewer than 9 is topped up by generation. A list of 9 or more
		// replaces the cloud outright, is looked up in CoreAtoms only, and leaves the pool
		// untouched.
		if(cloudToSet == null || cloudToSet.Count == 0)
		{
			GenerateRandomCloud(3, 1, 3, 1, 9, null, limitContinuation);
		}
		else if(cloudToSet.Count < 9)
		{
			GenerateRandomCloud(3, 1, 3, 1, 9, cloudToSet, limitContinuation);
		}
		else
		{
			CurrentCloud.Clear();
			foreach(string atomID in cloudToSet)
			{
				Debug.Log ("Setting predefined cloud: " + atomID);
				CurrentCloud.Add(CoreAtoms[atomID]);
			}
		}
	}

	/// <summary>
	/// A sentence that ends in a continuation is carried into the next round. The continuation is
	/// removed, the valid next types are recomputed from the new last atom and the one before it,
	/// and String and Plurals are rebuilt by replaying every atom at its own index.
	/// PredicateContext is kept. Any other sentence updates combos (unless it ended on a fail atom)
	/// and is fully reset.
	/// </summary>
	public override void OnRoundEnd()
	{
		for(int i = 0; i < 2; ++i)
		{
			int atomsCount = CurrentSentences[i].Atoms.Count;
			if(atomsCount > 0 && CurrentSentences[i].Atoms[atomsCount - 1].IsContinuation())
			{
				CurrentSentences[i].Atoms.RemoveAt(atomsCount - 1);
				--atomsCount;
				// When stripping the continuation leaves the sentence empty, passing a null atom
				// makes UpdateNextAtomValidTypes fall back to object or continuation as the first
				// type.
				UpdateNextAtomValidTypes(atomsCount == 0 ? null : CurrentSentences[i].Atoms[atomsCount - 1], i, atomsCount > 1 ? CurrentSentences[i].Atoms[atomsCount - 2] : null);
				CurrentSentences[i].Plurals.Clear();
				CurrentSentences[i].String = string.Empty;
				for(int j = 0; j < atomsCount; ++j)
				{
					UpdateCurrentSentenceString(CurrentSentences[i].Atoms[j], i, j);
				}
			}
			else
			{
				if(atomsCount > 0 && !CurrentSentences[i].Atoms[atomsCount - 1].IsFail())
				{
					UpdateCombos (i);
				}
				CurrentSentences[i].Clear();
				ValidNextAtomTypes[i].Clear();
				PredicateContext[i] = false;
			}

		    GameBaseController.Instance.Players[i].SetActiveSentenceText(string.Empty);
		}

		// Emptying the pools here means the next OnRoundBegin starts again from the full
		// multiplied lists.
		ThisRoundUnusedAtoms.Clear();
		GentelmanThisRoundUnusedAtoms [0].Clear ();
		GentelmanThisRoundUnusedAtoms [1].Clear ();
	}

	/// <summary>
	/// Requires a non-empty sentence, because it reads the last atom. If that atom is a
	/// continuation, the sentence is replaced by the first fail atom, which assumes at least one
	/// fail atom was loaded.
	/// </summary>
	public override void OnCritical(int playerIndex)
	{
		Atom lastAtom = CurrentSentences[playerIndex].Atoms[CurrentSentences[playerIndex].Atoms.Count - 1];

		if(lastAtom.IsContinuation())
		{
			CurrentSentences[playerIndex].Clear();
			CurrentSentences[playerIndex].Atoms.Add(FailAtoms[0]);
			GameBaseController.Instance.Players[playerIndex].SetActiveSentenceText(FailAtoms[0].Text);

		}
	}

	protected override bool ValidateUnusedAtoms(Atom lastChosenAtom)
	{
		Debug.LogError ("ERRRRRRORRRRRR");
		return false;
	}

	/// <summary>
	/// Decides whether a dealt atom leaves the pool. A connector removes a single instance.
	/// Verbphrases, finishers, predicates and continuations remove every copy. An object removes
	/// every copy only if it already sits in the cloud or a hand. Every caller here adds the atom
	/// there first, so objects are purged too. Returns true when all copies were removed.
	/// </summary>
	protected bool ValidateUnusedAtoms(Atom lastChosenAtom, List<Atom> UnusedAtoms)
	{
		bool isUnique = false;

		if (lastChosenAtom.IsConnector ())
		{
			UnusedAtoms.Remove(lastChosenAtom);
		} 
		else
		{
			isUnique = lastChosenAtom.IsVerbphrase () || lastChosenAtom.IsFinisher () || lastChosenAtom.IsPredicate() || lastChosenAtom.IsContinuation();

			if(!isUnique)
			{
				if(CurrentCloud.Exists(x => x == lastChosenAtom))
				{
					isUnique = true;
				}
				else
				{
					for (int i = 0; i < 2; ++i)
					{
						if(CurrentPlayerHands[i].Exists(x => x == lastChosenAtom)) 
						{
							isUnique = true;
							break;
						}
					}
				}
			}
			
			if (isUnique)
			{
				UnusedAtoms.RemoveAll (x => x == lastChosenAtom);
			}
		}

		return isUnique;
	}

	/// <summary>
	/// Close groups are identified by these three exact group names.
	/// </summary>
	private static bool IsCloseGroup(Atom atom)
	{
		return atom.Group.Equals("PERSON_CLOSE") || atom.Group.Equals("PLACE_CLOSE") || atom.Group.Equals("THING_CLOSE");
	}

	/// <summary>
	/// Draws up to minCount atoms at random from one typed bucket into the cloud and returns how
	/// many it added. A minCount of zero or less adds nothing. For objects, the first
	/// minCloseGroupAtoms picks are re-rolled until they land on a close group. The Exists check
	/// ensures one exists, so the loop ends. Passing -1 turns this off.
	/// </summary>
	private int AddToCurrentCloud(List<Atom> atoms, int minCount, int minCloseGroupAtoms = -1)
	{
		int addedCount = 0;
		int closeGroupCount = 0;

		for (int i = 0; i < minCount; ++i)
		{
			if (atoms.Count == 0)
			{
				break;
			}

			Atom chosenAtom = atoms [Random.Range(0, atoms.Count)];
			if(chosenAtom.IsObject() && minCloseGroupAtoms != -1 && closeGroupCount < minCloseGroupAtoms && atoms.Exists(IsCloseGroup))
			{
				while(!IsCloseGroup(chosenAtom))
				{
					chosenAtom = atoms [Random.Range(0, atoms.Count)];
				}
				closeGroupCount++;
			}
			CurrentCloud.Add(chosenAtom);

			// The bucket is a separate list built from the pool, so once the pool has dropped
			// every copy of the atom, the bucket must drop it too or the atom could be drawn
			// again.
			if (ValidateUnusedAtoms(chosenAtom, ThisRoundUnusedAtoms))
			{
				atoms.RemoveAll (x => x == chosenAtom);
			}
			
			addedCount++;
		}
		
		return addedCount;
	}

	/// <summary>
	/// Builds the cloud in stages. Preset atoms count against the per-type minimums and the slot
	/// count. The pool is split into typed buckets, the minimums are drawn, connectors are added by
	/// chance, a continuation is added if allowed, and the remaining slots are filled from the
	/// whole pool. Finally the cloud is shuffled and cut to count. If the pool holds several
	/// continuation copies, the variable keeps the last one seen.
	/// </summary>
	private void GenerateRandomCloud(int minObjects, int minVerbphrases, int minPredicates, int minConnectors, int count, List<string> toSet = null, bool limitContinuation = false)
	{
		int totalCount = count;
		CurrentCloud.Clear();
		CloudObjects.Clear();
		CloudVerbphrases.Clear();
		CloudPredicates.Clear();
		CloudConnectors.Clear();

		Atom continuation = null;
		if(toSet != null)
		{
			foreach(string atomID in toSet)
			{
				Debug.LogError("Setting predefined cloud: " + atomID);
				Atom atom = CoreAtoms[atomID];
				CurrentCloud.Add(atom);
				ValidateUnusedAtoms(atom, ThisRoundUnusedAtoms);
				
				switch(atom.GetAtomType())
				{
				case Atom.AtomType.OBJECT:
					minObjects--;
					break;
				case Atom.AtomType.VERBPHRASE:
					minVerbphrases--;
					break;
				case Atom.AtomType.PREDICATE:
					minPredicates--;
					break;
				case Atom.AtomType.CONNECTOR:
					minConnectors--;
					break;
				}
				count--;
			}
		}

		foreach(Atom atom in ThisRoundUnusedAtoms)
		{
			switch(atom.GetAtomType())
			{
			case Atom.AtomType.OBJECT: CloudObjects.Add(atom); break;
			case Atom.AtomType.VERBPHRASE: CloudVerbphrases.Add(atom); break;
			case Atom.AtomType.PREDICATE: CloudPredicates.Add(atom); break;
			case Atom.AtomType.CONNECTOR: CloudConnectors.Add(atom); break;
			case Atom.AtomType.CONTINUATION: continuation = atom; break;
			}
		}

		count -= AddToCurrentCloud(CloudObjects, minObjects, GameSettings.Instance.MinCloseGroupAtoms);
		count -= AddToCurrentCloud(CloudVerbphrases, minVerbphrases);
		count -= AddToCurrentCloud(CloudPredicates, minPredicates);

		// Random just for now
		float connectorsRandom = Random.Range(0, 1f);
		Debug.Log("connectorsRandom: " + connectorsRandom);

		// One roll picks the connector count. With AndNo 0.5, AndOne 0.3 and AndTwo 0.2, a roll in
		// (0.5, 0.8] adds one connector, a roll above 0.8 adds two, and anything else adds none.
		// Connectors come from Connectors, not the pool, and a slot is used only when AddConnector
		// succeeds.
		if(connectorsRandom > GameSettings.Instance.AndNoPropability && connectorsRandom <= GameSettings.Instance.AndNoPropability + GameSettings.Instance.AndOnePropability)
		{
			Debug.Log("Add two AND to Cloud, count: " + count);

			if(AddConnector(CurrentCloud))
			{
				count--;
			}
		}
		else if(connectorsRandom > 1 - GameSettings.Instance.AndTwoPropability)
		{
			Debug.Log("Add two AND to Cloud, count: " + count);
			
			if(AddConnector(CurrentCloud))
			{
				count--;
			}

			if(AddConnector(CurrentCloud))
			{
				count--;
			}
		}
		else
		{
			Debug.Log("Add no AND to Cloud");
		}
		
		// With limitContinuation, the continuation is removed from the pool so the random fill
		// below cannot add it. Otherwise it gets a cloud slot whenever one is left.
		if(limitContinuation)
		{
			ThisRoundUnusedAtoms.RemoveAll (x => x == continuation);
		}
		else if(continuation != null && count > 0)
		{
			CurrentCloud.Add(continuation);
			count--;
		}

		// Each random pick may remove all of its copies from the pool. The fill stops early when
		// the pool is empty, so the cloud can end up smaller than count.
		for(int i = 0; i < count; ++i)
		{
			if(ThisRoundUnusedAtoms.Count == 0)
			{
				break;
			}

			int randomIndex = Random.Range(0, ThisRoundUnusedAtoms.Count);
			CurrentCloud.Add(ThisRoundUnusedAtoms[randomIndex]);

			ValidateUnusedAtoms(ThisRoundUnusedAtoms[randomIndex], ThisRoundUnusedAtoms);
		}


		// Presets and minimums can push the cloud past count. Only the first totalCount atoms are
		// kept, and they are reordered by drawing indices without replacement. For example, with
		// count 9 and 10 atoms, the atom at index 9 is dropped and indices 0 to 8 come back in
		// random order.
		totalCount = Mathf.Min(totalCount, CurrentCloud.Count);
		List<int> randomIndices = new List<int> ();
		List<int> randomSequence = new List<int> ();
		for (int i = 0; i < totalCount; ++i) {
			randomIndices.Add(i);
		}
	
		for (int i = 0; i < totalCount; ++i)
		{
			int index = Random.Range(0, randomIndices.Count);
			int chosenInteger = randomIndices[index];
			randomIndices.RemoveAt(index);
			randomSequence.Add(chosenInteger);
		}

		List<Atom> shuffledAtoms = new List<Atom> ();
		for(int i = 0; i < totalCount; ++i)
		{
			shuffledAtoms.Add(CurrentCloud[randomSequence[i]]);
		}
		CurrentCloud.Clear();
		CurrentCloud.AddRange(shuffledAtoms.GetRange(0, shuffledAtoms.Count));

	}

	/// <summary>
	/// Fills a hand in three steps. First come preset IDs, looked up in CoreAtoms only, up to
	/// count. Then, with probability AndOnHandPropability, a connector takes a slot. The remaining
	/// slots are drawn from the shared pool and this player's gentelman pool together. Presetting
	/// exactly count atoms returns before any random draw.
	/// </summary>
	public override void GenerateRandomHand(int playerIndex, int count, List<string> toSet = null)
	{
		CurrentPlayerHands[playerIndex].Clear();

		if(toSet != null)
		{
			foreach(string atomID in toSet)
			{
				if(count <= 0)
				{
					break;
				}

				Debug.LogError("Setting predefined hand: " + atomID);
				Atom atom = CoreAtoms[atomID];
				CurrentPlayerHands[playerIndex].Add(atom);
				ValidateUnusedAtoms(atom, ThisRoundUnusedAtoms);
				count--;
			}
		}

		if(count == 0)
		{
			return;
		}
		
		float connectorsRandom = Random.Range(0, 1f);
		if(connectorsRandom < GameSettings.Instance.AndOnHandPropability)
		{
			Debug.Log("Add AND to Hand");
			
			if(AddConnector(CurrentPlayerHands[playerIndex]))
			{
				count--;
			}
		}

		for(int i = 0; i < count; ++i)
		{
			// Check if all Atoms are already given away
			if(ThisRoundUnusedAtoms.Count + GentelmanThisRoundUnusedAtoms[playerIndex].Count == 0)
			{
				break;
			}

			// One index covers both pools. With 20 shared and 4 gentelman atoms the range is 0 to
			// 23, and index 22 picks gentelman atom 2. A gentelman pick removes every copy from
			// that player's list only, while a shared pick goes through ValidateUnusedAtoms.
			int randomIndex = Random.Range(0, ThisRoundUnusedAtoms.Count + GentelmanThisRoundUnusedAtoms[playerIndex].Count);

			Atom atom;
			if (randomIndex >= ThisRoundUnusedAtoms.Count)
			{
				atom = GentelmanThisRoundUnusedAtoms[playerIndex][randomIndex - ThisRoundUnusedAtoms.Count];
				CurrentPlayerHands[playerIndex].Add(atom);
				GentelmanThisRoundUnusedAtoms[playerIndex].RemoveAll (x => x == atom);
			}
			else
			{
				atom = ThisRoundUnusedAtoms[randomIndex];
				CurrentPlayerHands[playerIndex].Add(atom);
				ValidateUnusedAtoms(atom, ThisRoundUnusedAtoms);
			}
		}
	}

	private void SetHand(int playerIndex, List<string> handToSet)
	{
		CurrentPlayerHands[playerIndex].Clear();
		foreach(string atomID in handToSet)
		{
			Debug.Log("Setting predefined hand: " + atomID);
			CurrentPlayerHands[playerIndex].Add(CoreAtoms[atomID]);
		}
	}

	/// <summary>
	/// Looks the ID up in Atoms first, then in the dictionary for the player's GentelmanID. That ID
	/// must be a key of GentelmanAtoms, or the indexer throws. The pools are not changed.
	/// </summary>
	public override void AddToCurrentHand(int playerIndex, string atomID)
	{
		if (Atoms.ContainsKey (atomID))
		{
			CurrentPlayerHands[playerIndex].Add(Atoms [atomID]);
		}
		else if (GentelmanAtoms [GameBaseController.Instance.Players [playerIndex].GentelmanID].ContainsKey (atomID))
		{
			CurrentPlayerHands[playerIndex].Add(GentelmanAtoms [GameBaseController.Instance.Players [playerIndex].GentelmanID][atomID]);
		}
		else
		{
			Debug.Log("AddToCurrentHand(): atom [" + atomID + "] not found for player [" + playerIndex + "][" + GameBaseController.Instance.Players [playerIndex].GentelmanID + "]");
		}
	}

	// Adds an "AND" connector to the CurrentHand
	private bool AddConnector(List<Atom> list)
	{
		// Returns false only when no connectors are loaded, so callers use a slot only when a
		// connector was really added.
		if (Connectors.Count == 0)
		{
			return false;
		}

		int randomIndex = Random.Range(0, Connectors.Count);
		Debug.Log("AddConnector: " + Connectors[randomIndex].Text);

		list.Add(Connectors[randomIndex]);
		return true;
	}

	/// <summary>
	/// The override for this exact object takes priority. Otherwise the group default is returned,
	/// and a missing group or verbphrase key there makes the indexer throw.
	/// </summary>
	private float GetScore(Atom anObject, Atom verbphrase)
	{
		Dictionary<string, int> subjectValues;
		int score;
		if (CustomValues.TryGetValue (anObject.ID, out subjectValues) && subjectValues.TryGetValue (verbphrase.ID, out score)) 
		{
			return score;
		}

		Debug.Log("SEARCHING " + anObject.Group + " " + verbphrase.ID );
		return Values [anObject.Group] [verbphrase.ID];
	}

	/// <summary>
	/// The override is keyed by object ID, predicate ID and subject ID. The default is keyed by
	/// object group, predicate ID and subject group. So two objects in the same group share
	/// defaults but can differ through overrides.
	/// </summary>
	private float GetScore(Atom anObject, Atom predicate, Atom subject)
	{
		Dictionary<string, Dictionary<string, int>> predicateValues;
		Dictionary<string, int> subjectValues;
		int score;
		if (CustomObject2Predicate2SubjectValue.TryGetValue (anObject.ID, out predicateValues) && predicateValues.TryGetValue (predicate.ID, out subjectValues) && subjectValues.TryGetValue(subject.ID, out score)) 
		{
			return score;
		}

		Debug.Log("SEARCHING " + anObject.Group + " " + predicate.ID + " " + subject.Group);
		return Object2Predicate2SubjectValue [anObject.Group] [predicate.ID] [subject.Group];
	}

	/// <summary>
	/// Scores one clause by combining every object with every predicate and subject, and every
	/// object with every verbphrase. Each base score is multiplied by combo multipliers (object and
	/// subject for clauses, object only for verbphrases). Outside testgrammar it is also multiplied
	/// by the vulnerability factor when the opponent is vulnerable, and once more per restricted
	/// atom. With objects [A, B], predicate [P] and subject [S], two scores are produced and
	/// combined by CalculateSingleSentenceScore.
	/// </summary>
	private float ComputeScoreForAtoms(int playerIndex, List<Atom> objects, List<Atom> predicates, List<Atom> subjects, List<Atom> verbphrases, Dictionary<string, int> combos)
	{
		float maxScore = 0;
		int maxScoreIndex = 0;
		
		List<float> scores = new List<float>();

		foreach (Atom anObject in objects)
		{
			foreach(Atom predicate in predicates)
			{
				foreach(Atom subject in subjects)
				{
					float singleScore = GetCombo(playerIndex, anObject.ID, combos) * GetCombo(playerIndex, subject.ID, combos) * GetScore(anObject, predicate, subject);
							
					if (!TestGrammar)
					{
						if (GameBaseController.Instance.Players [(playerIndex + 1) % 2].HasVulnerability (anObject, predicate, subject)) 
						{
							singleScore *= GameSettings.Instance.VulnerabilityMultiplayer;
						}

						if (anObject.IsSceneRestricted ()) {
							singleScore *= GameSettings.Instance.SceneRestrictedAtomMultiplayer;
						}

						if (anObject.IsGentelmanRestricted ()) {
							singleScore *= GameSettings.Instance.GentelmanRestrictedAtomMultiplayer;
						}

						if (predicate.IsSceneRestricted ()) {
							singleScore *= GameSettings.Instance.SceneRestrictedAtomMultiplayer;
						}
						
						if (predicate.IsGentelmanRestricted ()) {
							singleScore *= GameSettings.Instance.GentelmanRestrictedAtomMultiplayer;
						}

						if (subject.IsSceneRestricted ()) {
							singleScore *= GameSettings.Instance.SceneRestrictedAtomMultiplayer;
						}
						
						if (subject.IsGentelmanRestricted ()) {
							singleScore *= GameSettings.Instance.GentelmanRestrictedAtomMultiplayer;
						}
					}

					scores.Add(singleScore);

					// maxScore starts at 0, so if no score is positive, index 0 is still counted
					// at full value.
					if (singleScore > maxScore)
					{
						maxScore = singleScore;
						maxScoreIndex = scores.Count - 1;
					}
				}
			}
			
			foreach(Atom verbphrase in verbphrases)
			{
				float singleScore = GetCombo(playerIndex, anObject.ID, combos) * GetScore(anObject, verbphrase);
						
				if (!TestGrammar)
				{
					if (GameBaseController.Instance.Players [(playerIndex + 1) % 2].HasVulnerability (anObject, verbphrase)) 
					{
						singleScore *= GameSettings.Instance.VulnerabilityMultiplayer;
					}

					if (anObject.IsSceneRestricted ()) {
						singleScore *= GameSettings.Instance.SceneRestrictedAtomMultiplayer;
					}
					
					if (anObject.IsGentelmanRestricted ()) {
						singleScore *= GameSettings.Instance.GentelmanRestrictedAtomMultiplayer;
					}

					if (verbphrase.IsSceneRestricted ()) {
						singleScore *= GameSettings.Instance.SceneRestrictedAtomMultiplayer;
					}
					
					if (verbphrase.IsGentelmanRestricted ()) {
						singleScore *= GameSettings.Instance.GentelmanRestrictedAtomMultiplayer;
					}
				}

				scores.Add(singleScore);
				
				if (singleScore > maxScore)
				{
					maxScore = singleScore;
					maxScoreIndex = scores.Count - 1;
				}
			}
		}
		
		return CalculateSingleSentenceScore(scores, maxScoreIndex);
	}

	/// <summary>
	/// The best combination counts in full and every other one counts half. For example, scores [4,
	/// 10, 6] with best index 1 give 2 + 10 + 3 = 15.
	/// </summary>
	private float CalculateSingleSentenceScore(List<float> scores, int maxScoreIndex)
	{	
		float singleSentenceScore = 0;
		for (int i = 0; i < scores.Count; ++i)
		{
			if (i == maxScoreIndex)
			{
				singleSentenceScore += scores[i];
			}
			else 
			{
				singleSentenceScore += scores[i] / 2;
			}
		}

		return singleSentenceScore;
	}

	/// <summary>
	/// Walks the sentence left to right, splitting it into clauses. Each clause is scored by
	/// ComputeScoreForAtoms, and the sum of those scores plus any finisher score is returned,
	/// rounded up. A sentence ending on a predicate, connector, continuation or fail atom scores 0.
	/// The loop also marks which atoms act as subjects. In story single player it records the local
	/// player's best score for GentelmanOneId.
	/// </summary>
	public override float ComputeCurrentRoundScoreForPlayer (int playerIndex, Dictionary<string, int> combos)
	{
		List<float> sentenceScores = new List<float> ();
		float stepScore = 0;
		float maxScore = 0;
		int maxScoreIndex = 0;

		float roundScore = 0;
		int count = CurrentSentences [playerIndex].Atoms.Count;
		if (count > 0)
		{
			Atom.AtomType lastAtomType = CurrentSentences [playerIndex].Atoms[count - 1].GetAtomType ();
			// Check if the last atom is a finisher with 0 score
			if (lastAtomType == Atom.AtomType.FINISHER && CurrentSentences [playerIndex].Atoms [count - 1].FinisherScore == 0) 
			{
				roundScore = 0;
			}
			else if (lastAtomType == Atom.AtomType.VERBPHRASE || lastAtomType == Atom.AtomType.OBJECT || lastAtomType == Atom.AtomType.FINISHER)
			{
				List<Atom> objects = new List<Atom> ();
				List<Atom> predicates = new List<Atom> ();
				List<Atom> subjects = new List<Atom> ();
				List<Atom> verbphrases = new List<Atom> ();
				Dictionary<int, Atom> oldObjects = new Dictionary<int, Atom> ();

				bool objectContext = false;
				bool predicateContext = false;
				bool subjectContext = false;
				bool finished = false;

				for (int i = 0; i < CurrentSentences[playerIndex].Atoms.Count; ++i)
				{
					Atom atom = CurrentSentences[playerIndex].Atoms[i];
					CurrentSentences[playerIndex].Subjects.Add (false);

					switch (atom.GetAtomType ())
					{
						// For O P O, the first object goes to objects and the predicate sets
						// objectContext, so the next object becomes the first subject. A further
						// object after that is held in oldObjects. It stays a subject if the
						// sentence ends there, or starts a new clause if a verbphrase or predicate
						// follows. An object that follows a verbphrase closes the clause before
						// it.
						case Atom.AtomType.OBJECT:
							if (objectContext)
							{
								if (!subjectContext)
								{
									predicateContext = true;
									if (subjects.Count == 0)
									{
										subjects.Add (atom);
										CurrentSentences [playerIndex].Subjects[i] = true;
									}
									else 
									{
										oldObjects.Add (i, atom);
									}
								}
								else 
								{
									stepScore = ComputeScoreForAtoms(playerIndex, objects, predicates, subjects, verbphrases, combos);
									UpdateScores(stepScore, sentenceScores, ref maxScore, ref maxScoreIndex);

									// Reset for the next "O AND O" or "O V-P" sentence
									objects.Clear ();
									verbphrases.Clear ();
									predicates.Clear ();
									subjects.Clear ();
									objectContext = false;
									subjectContext = false;

									// Save the current step
									objects.Add (atom);
									predicateContext = true;
								}
							}
							else if (subjectContext) 
							{
								stepScore = ComputeScoreForAtoms(playerIndex, objects, predicates, subjects, verbphrases, combos);
								UpdateScores(stepScore, sentenceScores, ref maxScore, ref maxScoreIndex);

								// Reset for the next "O AND O" or "O P O" sentence
								objects.Clear ();
								verbphrases.Clear ();
								subjectContext = false;
								objects.Add (atom);
								predicateContext = true;
							} 
							else 
							{
								objects.Add (atom);
								predicateContext = true;
							}
							break;

						// For O1 P O2 AND O3 V, the held O3 makes this branch score O1 P O2 first.
						// Then O3 becomes the object of the new O3 V clause.
						case Atom.AtomType.VERBPHRASE:
							if (objectContext && oldObjects.Count > 0)
							{
								stepScore = ComputeScoreForAtoms(playerIndex, objects, predicates, subjects, verbphrases, combos);
								UpdateScores(stepScore, sentenceScores, ref maxScore, ref maxScoreIndex);

								// Reset for the next "O AND O" sentence
								objects.Clear ();
								predicates.Clear ();
								subjects.Clear ();
								verbphrases.Clear();
								objects.AddRange (oldObjects.Values);
								oldObjects.Clear();
								predicateContext = false;
								objectContext = false;
							}

							// Save the current step
							verbphrases.Add (atom);
							subjectContext = true;
							break;

						// A predicate after a complete O P O closes that clause. If objects were
						// held, they become the objects for the new predicate; otherwise the
						// objects are kept and only predicates, subjects and verbphrases are
						// reset.
						case Atom.AtomType.PREDICATE:
							if (!objectContext) 
							{
								predicates.Add (atom);
								objectContext = true;
								subjectContext = false;
								predicateContext = false;
							}
							else if(predicateContext) 
							{
								if (oldObjects.Count > 0)
								{
									stepScore = ComputeScoreForAtoms(playerIndex, objects, predicates, subjects, verbphrases, combos);
									UpdateScores(stepScore, sentenceScores, ref maxScore, ref maxScoreIndex);

									// Reset for the next "O AND O" sentence
									objects.Clear ();
									predicates.Clear ();
									subjects.Clear ();
									verbphrases.Clear();
									objects.AddRange (oldObjects.Values);
									oldObjects.Clear();

									// Save the current step
									predicates.Add (atom);
									predicateContext = false;
								}
								else 
								{
									stepScore = ComputeScoreForAtoms(playerIndex, objects, predicates, subjects, verbphrases, combos);
									UpdateScores(stepScore, sentenceScores, ref maxScore, ref maxScoreIndex);

									// Reset for the next "O P O" or "O V-P" sentence
									predicates.Clear ();
									subjects.Clear ();
									verbphrases.Clear();

									// Save the current step
									predicates.Add (atom);
									predicateContext = false;
									subjectContext = false;
								}
							} 
							else 
							{
								predicates.Add (atom);
								subjectContext = false;
								predicateContext = false;
							}
							break;

						case Atom.AtomType.CONNECTOR:
							break;

						// A finisher with a positive score first closes the pending clause,
						// turning held objects into subjects. Then it adds its own score, with the
						// same multipliers as a combination. With a zero score it scores nothing,
						// and finished stops the end-of-loop clause.
						case Atom.AtomType.FINISHER:
							if(atom.FinisherScore > 0)
							{
								if(objectContext && (predicateContext || subjectContext))
								{
									subjects.AddRange(oldObjects.Values);
									foreach(KeyValuePair<int, Atom> oldObject in oldObjects)
									{
										CurrentSentences [playerIndex].Subjects[oldObject.Key] = true;
									}
								}

								stepScore = ComputeScoreForAtoms(playerIndex, objects, predicates, subjects, verbphrases, combos);
								UpdateScores(stepScore, sentenceScores, ref maxScore, ref maxScoreIndex);

								float finisherScore = atom.FinisherScore;
								if (!TestGrammar)
								{
									if (GameBaseController.Instance.Players [(playerIndex + 1) % 2].HasVulnerability (atom)) 
									{
										finisherScore *= GameSettings.Instance.VulnerabilityMultiplayer;
									}

									if (atom.IsSceneRestricted ()) {
										finisherScore *= GameSettings.Instance.SceneRestrictedAtomMultiplayer;
									}

									if (atom.IsGentelmanRestricted ()) {
										finisherScore *= GameSettings.Instance.GentelmanRestrictedAtomMultiplayer;
									}
								}
								roundScore += finisherScore;
							}
							objects.Clear ();
							verbphrases.Clear ();
							subjects.Clear ();
							oldObjects.Clear ();
							finished = true;
							break;
					}
				}

				// If the sentence stops after extra objects following a predicate, as in O1 P O2
				// AND O3, those objects join O2 as subjects of one clause.
				if (!finished && objectContext && (predicateContext || subjectContext))
				{
					subjects.AddRange (oldObjects.Values);
					foreach(KeyValuePair<int, Atom> oldObject in oldObjects)
					{
						CurrentSentences [playerIndex].Subjects[oldObject.Key] = true;
					}
				}

				if (!finished) 
				{
					stepScore = ComputeScoreForAtoms(playerIndex, objects, predicates, subjects, verbphrases, combos);
					UpdateScores(stepScore, sentenceScores, ref maxScore, ref maxScoreIndex);
				}
			}
		}

		// Every clause counts in full here. Halving applies only inside a clause, through
		// CalculateSingleSentenceScore.
		for (int i = 0; i < sentenceScores.Count; ++i)
		{
			roundScore += sentenceScores[i];
		}
		
		// Save highscore
		if (GameSettings.Instance.GameType == GameSettings.EGameType.SINGLEPLAYER && GameSettings.Instance.SinglePlayerGameType == GameSettings.ESinglePlayerGameType.STORY && GameBaseController.Instance.Players[playerIndex].IsLocalPlayer()) 
		{
			if(!GameState.Instance.GetData().GentelmanTournamentBestInsultScore.ContainsKey(GameSettings.Instance.GentelmanOneId))
			{
				GameState.Instance.GetData().GentelmanTournamentBestInsultScore.Add(GameSettings.Instance.GentelmanOneId, 0);
			}
			GameState.Instance.GetData().GentelmanTournamentBestInsultScore[GameSettings.Instance.GentelmanOneId] = Mathf.Max(Mathf.CeilToInt(roundScore), GameState.Instance.GetData().GentelmanTournamentBestInsultScore[GameSettings.Instance.GentelmanOneId]);
		}
		return Mathf.Ceil (roundScore);
	}

	/// <summary>
	/// Appends the step score and passes back, through the ref parameters, the highest score so far
	/// and its index.
	/// </summary>
	private void UpdateScores(float stepScore, List<float> scores, ref float maxScore, ref int maxScoreIndex)
	{
		scores.Add(stepScore);

		if (stepScore > maxScore)
		{
			maxScore = stepScore;
			maxScoreIndex = scores.Count - 1;
		}
	}

	/// <summary>
	/// On a pass, a sentence that cannot be finished gets a random fail atom. Its text is prefixed
	/// with "... " unless it is the first atom, a false Plurals entry keeps Plurals the same length
	/// as Atoms, and combos are cleared. A finishable sentence gets "!" unless it already ends in a
	/// finisher. CurrentPlayerIndex is cleared whether or not the player passed.
	/// </summary>
	public override void OnTurnEnd(int playerIndex, bool pass)
	{
		if (pass)
		{
			string passText = string.Empty;

			if (!SentenceCanBeFinished (playerIndex)) 
			{
				int randomIndex = Random.Range (0, FailAtoms.Count);
				Atom failAtom = FailAtoms [randomIndex].gameObject.GetComponent<Atom> ();

				CurrentSentences [playerIndex].Atoms.Add (failAtom);
				if(CurrentSentences[playerIndex].Atoms.Count == 1)
				{
					passText = failAtom.Text;
				}
				else
				{
					passText = "... " + failAtom.Text;
				}
				CurrentSentences [playerIndex].Plurals.Add (false);

				CurrentSentences [playerIndex].CheatSubjects ();
				ComboObjects [playerIndex].Clear ();
			}
			else if(!CurrentSentences[playerIndex].Atoms[CurrentSentences[playerIndex].Atoms.Count - 1].IsFinisher())
			{
				CurrentSentences [playerIndex].String += "!";
				passText = "!";
			}
			GameBaseController.Instance.AddToActiveSentence (playerIndex, passText, new NextTurnTypingListener ());
		}
		CurrentPlayerIndex = -1;
	}

	/// <summary>
	/// Valid types and text are computed before the atom is appended. Both read the current atom
	/// count as the new atom's index and the current last atom as the one before it. Appending
	/// first would shift both by one.
	/// </summary>
	public override void OnAtomChosen(Atom chosenAtom, int playerIndex)
	{
		UpdateNextAtomValidTypes (chosenAtom, playerIndex);
		string stringToAppend = UpdateCurrentSentenceString (chosenAtom, playerIndex);
		GameBaseController.Instance.AddToActiveSentence (playerIndex, stringToAppend, new NextTurnTypingListener (GameSettings.Instance.AndCarryOn ? chosenAtom.IsConnector () : false));

		CurrentSentences [playerIndex].Atoms.Add (chosenAtom);
		if(chosenAtom.IsContinuation())
		{
			GameBaseController.Instance.Players[playerIndex].OnContinuation();
		}
	}

	/// <summary>
	/// Counts the grammatical subject over the atoms before phraseIndex (all atoms for -1) to
	/// choose the plural form of the next verbphrase or predicate. Examples: a plural O gives 2, so
	/// true. O AND O gives 1 + 1, so true. After a predicate, later objects form a new group: in O1
	/// P O2 AND O3 AND O4 the group is O3 and O4, so true. A finisher in range returns false.
	/// </summary>
	public override bool ShouldNextEnderBePlural (int playerIndex, int phraseIndex = -1)
	{
		int subjectCount = 0;
		int oldSubjectGroupCount = 0;
		int newSubjectGroupCount = 0;
		bool predicateFound = false;

		bool objectContext = true;
		
		int count = phraseIndex == -1 ? CurrentSentences[playerIndex].Atoms.Count : phraseIndex;
		for(int i = 0; i < count; ++i)
		{
			switch(CurrentSentences[playerIndex].Atoms[i].GetAtomType())
			{
			case Atom.AtomType.OBJECT :
				if(!predicateFound) 
				{
					// For non "O AND O" case
					if(objectContext)
					{
						// Is it the first old subject?
						subjectCount = CurrentSentences[playerIndex].Atoms[i].Plural ? 2 : 1;
						objectContext = false;
					}
					else
					{
						subjectCount++;
					}
				}
				else
				{
					oldSubjectGroupCount++;
					objectContext = true;
					// For New subject that should be a subject of the new phrase = the last one in the "O AND O" case
					if(oldSubjectGroupCount > 1) 
					{
						newSubjectGroupCount += CurrentSentences[playerIndex].Atoms[i].Plural ? 2 : 1;
					}
				}
				break;
			case Atom.AtomType.VERBPHRASE:
				// If a predicate was found and the atom before is an object, the new subject group
				// becomes the count carried forward. Then the group counters reset for the next
				// clause.
				if(predicateFound && CurrentSentences[playerIndex].Atoms[i - 1].IsObject())
				{
					// Restore old subject
					subjectCount = newSubjectGroupCount;
				}
				oldSubjectGroupCount = 0;
				newSubjectGroupCount = 0;
				predicateFound = false;
				objectContext = true;
				break;
			case Atom.AtomType.PREDICATE:
				if(predicateFound && CurrentSentences[playerIndex].Atoms[i - 1].IsObject())
				{
					// Restore old subject
					subjectCount = newSubjectGroupCount;
				}
				oldSubjectGroupCount = 0;
				newSubjectGroupCount = 0;
				predicateFound = true;
				break;
			case Atom.AtomType.CONNECTOR :
				break;
			case Atom.AtomType.FINISHER :
				// Finishers are always singular
				return false;
			}
		}
		
		// Has subject and is "O AND O" case
		if (predicateFound) 
		{
			// After a predicate, a trailing connector uses the earlier subject count, and a
			// trailing object uses the new group's count. predicateFound implies count is at least
			// 1, so the index is in range.
			return CurrentSentences [playerIndex].Atoms [count - 1].IsConnector () ? (subjectCount > 1) : (newSubjectGroupCount > 1);
		} 
		else 
		{
			// If now predicate is found we deal with object or "O AND O" case
			return subjectCount > 1;
		}
	}

	/// <summary>
	/// Rebuilds the set of atom types allowed next after chosenAtom. An empty sentence with no
	/// chosen atom allows object or continuation. Otherwise continuation is always allowed, even
	/// after a finisher, plus types that depend on chosenAtom and the atom before it. lastAtom
	/// defaults to the current last atom, which is the previous one when called from OnAtomChosen.
	/// </summary>
	protected void UpdateNextAtomValidTypes(Atom chosenAtom, int playerIndex, Atom lastAtom = null)
	{
		ValidNextAtomTypes[playerIndex].Clear ();

		int atomsCount = CurrentSentences [playerIndex].Atoms.Count;

		if(atomsCount == 0 && chosenAtom == null)
		{
			ValidNextAtomTypes[playerIndex].Add (Atom.AtomType.OBJECT);
			ValidNextAtomTypes[playerIndex].Add(Atom.AtomType.CONTINUATION);
		}
		else
		{
			if(lastAtom == null)
			{
				lastAtom = atomsCount == 0 ? null : CurrentSentences [playerIndex].Atoms[atomsCount - 1];
			}

			ValidNextAtomTypes[playerIndex].Add(Atom.AtomType.CONTINUATION);
			switch (chosenAtom.GetAtomType ())
			{
				case Atom.AtomType.OBJECT:
					ValidNextAtomTypes[playerIndex].Add (Atom.AtomType.CONNECTOR);
					// An object right after a connector in predicate context (as in O P O AND O)
					// may also take a verbphrase or predicate. Without predicate context an object
					// takes a predicate or verbphrase, and with it a finisher.
					if(lastAtom != null && lastAtom.IsConnector() && PredicateContext[playerIndex])
					{
						ValidNextAtomTypes[playerIndex].Add (Atom.AtomType.VERBPHRASE);
						ValidNextAtomTypes[playerIndex].Add (Atom.AtomType.PREDICATE);
					}

				if(!PredicateContext[playerIndex])
					{
						ValidNextAtomTypes[playerIndex].Add (Atom.AtomType.PREDICATE);
						ValidNextAtomTypes[playerIndex].Add (Atom.AtomType.VERBPHRASE);
					}
					else
					{
						ValidNextAtomTypes[playerIndex].Add (Atom.AtomType.FINISHER);
					}
					break;
				case Atom.AtomType.PREDICATE:
					PredicateContext[playerIndex] = true;
					ValidNextAtomTypes[playerIndex].Add (Atom.AtomType.OBJECT);
					break;
				case Atom.AtomType.VERBPHRASE:
					ValidNextAtomTypes[playerIndex].Add (Atom.AtomType.CONNECTOR);
					ValidNextAtomTypes[playerIndex].Add (Atom.AtomType.FINISHER);
					break;
				// The type before the connector decides what it can join. After P only P is
				// allowed. After V, V, P or O are allowed. After O, O is allowed, plus V and P in
				// predicate context. lastAtom is dereferenced here, which relies on a connector
				// never being the first atom; the starting types never allow one.
				case Atom.AtomType.CONNECTOR:
					if(lastAtom.IsPredicate())
					{
						ValidNextAtomTypes[playerIndex].Add (Atom.AtomType.PREDICATE);
					}
					
					if(lastAtom.IsVerbphrase())
					{
						ValidNextAtomTypes[playerIndex].Add (Atom.AtomType.VERBPHRASE);
						ValidNextAtomTypes[playerIndex].Add (Atom.AtomType.PREDICATE);
						ValidNextAtomTypes[playerIndex].Add (Atom.AtomType.OBJECT);
					}
					
					if(lastAtom.IsObject())
					{
						ValidNextAtomTypes[playerIndex].Add (Atom.AtomType.OBJECT);

						if(PredicateContext[playerIndex])
						{
							ValidNextAtomTypes[playerIndex].Add (Atom.AtomType.VERBPHRASE);
							ValidNextAtomTypes[playerIndex].Add (Atom.AtomType.PREDICATE);
						}
					}
					break;
				case Atom.AtomType.CONTINUATION:
					GameBaseController.Instance.Players[playerIndex].OnContinuation();
					break;
				case Atom.AtomType.FINISHER:
					break;
			}
		}
	}

	/// <summary>
	/// Appends the chosen atom's text to the sentence and adds exactly one Plurals entry, so
	/// Plurals stays the same length as Atoms. Finishers use ", " and either Text (opponent male,
	/// or testgrammar) or FinisherAlternative. Verbphrases and predicates use the plural form when
	/// ShouldNextEnderBePlural says so. Any other atom at index 0 has its first letter capitalised,
	/// for example "a fool" becomes "A fool"; at any other index it is prefixed with a space.
	/// </summary>
	protected string UpdateCurrentSentenceString (Atom chosenAtom, int playerIndex, int index = -1)
	{
		if(index == -1)
		{
			index = CurrentSentences [playerIndex].Atoms.Count;
		}

		string stringToAppend = string.Empty;
		if (chosenAtom.IsFinisher ()) 
		{
			if(TestGrammar || GameBaseController.Instance.Players[(playerIndex + 1) % 2].Male)
			{
				stringToAppend = ", " + chosenAtom.Text;
			}
			else
			{
				stringToAppend = ", " + chosenAtom.FinisherAlternative;
			}
			CurrentSentences[playerIndex].String += stringToAppend;
			CurrentSentences [playerIndex].Plurals.Add (false);
		}
		else if (chosenAtom.IsVerbphrase() || chosenAtom.IsPredicate())
		{
			bool shouldBePlural = ShouldNextEnderBePlural(playerIndex, index);
			stringToAppend = " " + (shouldBePlural ? chosenAtom.TextPlural : chosenAtom.Text);
			CurrentSentences [playerIndex].String += stringToAppend;
			CurrentSentences [playerIndex].Plurals.Add (shouldBePlural);
		}
		else 
		{
			if(index == 0)
			{
				stringToAppend = chosenAtom.Text.Substring(0, 1).ToUpper();
				stringToAppend += chosenAtom.Text.Substring(1);
			}
			else
			{
				stringToAppend += " " + chosenAtom.Text;
			}
			CurrentSentences [playerIndex].String += stringToAppend;
			CurrentSentences [playerIndex].Plurals.Add (false);
		}

		return stringToAppend;
	}

	/// <summary>
	/// A sentence can end after a verbphrase, after a finisher, or after an object once a predicate
	/// was chosen. So [O, P, O] can end, while [O], [O, AND] and an empty sentence cannot.
	/// </summary>
	public override bool SentenceCanBeFinished (int playerIndex)
	{
		int atomsCount = CurrentSentences [playerIndex].Atoms.Count;
		if (atomsCount == 0)
		{
			return false;
		}
	
		if (!CurrentSentences [playerIndex].Atoms[atomsCount - 1].IsVerbphrase() && 
		    !CurrentSentences [playerIndex].Atoms[atomsCount - 1].IsFinisher())
		{
			if (!CurrentSentences [playerIndex].Atoms[atomsCount - 1].IsObject() || !PredicateContext[playerIndex])
			{
				return false;
			}
		}
		
		return true;
	}

	/// <summary>
	/// Returns the stored streak plus one, for example 3 for a stored 2, or 1 for an object with no
	/// entry or in sudden death. Only objects that have an entry are written into the caller's
	/// combos map.
	/// </summary>
	private int GetCombo(int playerIndex, string objectId, Dictionary<string, int> combos)
	{
		if (GameBaseController.Instance.IsSuddenDeath ())
		{
			return 1;
		}

		int combo = 1;
		if(ComboObjects[playerIndex].ContainsKey (objectId))
		{
			combo = ComboObjects[playerIndex][objectId] + 1;
			// Backup for client UI update
			combos [objectId] = combo;
		}
		return combo;
	}

	/// <summary>
	/// Replaces the player's streak map with the objects in this sentence, each set to its previous
	/// value plus one. Objects not used this round drop out, so their streak restarts. For example,
	/// {A:1, B:2} with a sentence holding A and C becomes {A:2, C:1}. An object used twice in one
	/// sentence still goes up by only one.
	/// </summary>
	private void UpdateCombos(int playerIndex)
	{
		if (GameBaseController.Instance.IsSuddenDeath ())
		{
			return;
		}

		TempCombo.Clear ();
		for (int i = 0; i < CurrentSentences[playerIndex].Atoms.Count; ++i)
		{
			Atom currentAtom = CurrentSentences[playerIndex].Atoms [i];
			if(currentAtom.IsObject())
			{
				int value = 0;
				ComboObjects[playerIndex].TryGetValue(currentAtom.ID, out value);
				TempCombo[currentAtom.ID] = value + 1;
			}
		}

		ComboObjects[playerIndex].Clear ();
		ComboObjects[playerIndex].Merge (TempCombo);
	}
}
