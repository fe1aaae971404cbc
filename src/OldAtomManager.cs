/*
 * Runs rounds of the old sentence grammar. It loads atoms from the Google2u.AtomsList table and
 * pair scores from a JSON resource. Each round it deals hands and a cloud from a weighted pool,
 * appends chosen atoms to each player's sentence text and scores the sentences. Load must run
 * before OnRoundBegin, which must run before atoms are chosen, since dealing and scoring read
 * Atoms, AllAtomsMultiplied and Values. OnAtomChosen updates ValidNextAtomTypes, the text, Plurals
 * and Atoms of one player together.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class OldAtomManager : AtomManager
{
    /// <summary>
    /// Score table indexed as Values[objectID][verbphraseID]. Each loaded non-fail atom gets an
    /// inner dictionary, which LoadAtomsValue fills.
    /// </summary>
    private Dictionary<string, Dictionary<string, int>> Values = new Dictionary<string, Dictionary<string, int>>();

    /// <summary>
    /// Any previous manager's GameObject is destroyed first, so calling this again replaces the
    /// shared instance with a freshly loaded one.
    /// </summary>
    public static void CreateSingleton()
    {
        if (_Instance != null)
        {
            Destroy(_Instance.gameObject);
        }

        _Instance = (new GameObject { name = "AtomManager" }).AddComponent<OldAtomManager>();
        _Instance.Load();
        DontDestroyOnLoad(_Instance);
    }

    public override void Load()
    {
        // Atoms must load first, because LoadAtomsValue only fills rows whose ID already has an
        // entry in Values.
        LoadAtoms();
        LoadAtomsValue();
    }

    private void LoadAtoms()
    {
        AllAtomsMultiplied = new List<Atom>();

        for (int i = 0; i < Google2u.AtomsList.Instance.Rows.Count; ++i)
        {
            string atomID = Google2u.AtomsList.Instance.rowNames[i];
            GameObject atomGO = new GameObject();
            Atom atom = atomGO.AddComponent<Atom>();
            atom.SetAtom(atomID, Google2u.AtomsList.Instance.Rows[i]);

            // Predicate rows are skipped here, so they never reach Atoms, Values or the draw pool,
            // though their GameObject has already been created.
            if (atom.IsPredicate())
            {
                continue;
            }

            if (!atom.IsFail())
            {

                Atoms.Add(atomID, atom);
                Values.Add(atomID, new Dictionary<string, int>());
                // Each atom is added Count times, so random draws favour atoms with a higher
                // Count. For example, Count 3 gives three pool entries. A repeated row name makes
                // Atoms.Add throw.
                for (int j = 0; j < atom.Count; ++j)
                {
                    AllAtomsMultiplied.Add(atom);
                }
            }
            else
            {
                print("Adding FAIL atom");
                FailAtoms.Add(atom);
            }
        }
    }

    private void LoadAtomsValue()
    {
        print("LoadAtomsValue: ");
        TextAsset jsonFileText = Resources.Load("JSON/AtomsValueMatrix/AtomsValueMatrix") as TextAsset;
        JSONObject node = new JSONObject(jsonFileText.text, -2, false, false);
        JSONObject rows = node.GetField("AtomsValueMatrixRow");
        // Rows whose ID is not a loaded atom are ignored. In the other rows, every field after the
        // first is read as a column ID with an integer value.
        foreach (JSONObject row in rows.list)
        {
            Dictionary<string, int> subjectValues;
            if (Values.TryGetValue(row.GetField("ID").str, out subjectValues))
            {
                for (int i = 1; i < row.keys.Count; ++i)
                {
                    subjectValues.Add(row.keys[i], (int)row.list[i].i);
                    print(row.GetField("ID").str + " x " + row.keys[i] + " = " + (int)row.list[i].i);
                }
            }
        }
    }

    /// <summary>
    /// The optional arguments are not read. OBJECT is added to every player's allowed next types,
    /// and every weighted copy joins the unused pool. GenerateRandomHand runs for indices 0 and 1,
    /// and a cloud of seven gets up to two objects, two verb phrases and one connector.
    /// </summary>
    public override void OnRoundBegin(List<string> cloudToSet = null, List<string> leftHandToSet = null, List<string> rightHandToSet = null, bool limitContinuation = false)
    {
        foreach (List<Atom.AtomType> types in ValidNextAtomTypes)
        {
            types.Add(Atom.AtomType.OBJECT);
        }

        ThisRoundUnusedAtoms.AddRange(AllAtomsMultiplied.GetRange(0, AllAtomsMultiplied.Count));
        GenerateRandomHand(0, 2);
        GenerateRandomHand(1, 2);
        GenerateRandomCloud(2, 2, 1, 7);
    }

    /// <summary>
    /// Removes a just-placed atom from the unused pool. A connector loses one copy, so its other
    /// copies can still be drawn. A verb phrase or finisher loses every copy. An object loses every
    /// copy once it is found in the cloud or either hand. Returns true exactly when every copy was
    /// removed.
    /// </summary>
    protected override bool ValidateUnusedAtoms(Atom lastChosenAtom)
    {
        bool foundDuplicate = false;
        if (lastChosenAtom.IsConnector())
        {
            ThisRoundUnusedAtoms.Remove(lastChosenAtom);
        }
        else
        {
            foundDuplicate = lastChosenAtom.IsVerbphrase() || lastChosenAtom.IsFinisher();
            if (!foundDuplicate)
            {
                // Cloud draws add the atom to CurrentCloud before calling this method, so an
                // object drawn for the cloud always matches here.
                if (CurrentCloud.Exists(x => x == lastChosenAtom))
                {
                    foundDuplicate = true;
                }
                else
                {
                    for (int i = 0; i <= 1; ++i)
                    {
                        if (CurrentPlayerHands[i].Exists(x => x == lastChosenAtom))
                        {
                            foundDuplicate = true;
                            break;
                        }
                    }
                }
            }

            if (foundDuplicate)
            {
                ThisRoundUnusedAtoms.RemoveAll(x => x == lastChosenAtom);
            }
        }

        return foundDuplicate;
    }

    /// <summary>
    /// Draws the cloud in four passes: required objects, verb phrases and connectors, then a random
    /// fill. Each pass stops early when its source is empty, and the result is shuffled. With the
    /// OnRoundBegin arguments, count 7 minus 2, 2 and 1 leaves 2 random fill draws. Finishers are
    /// not sorted into any local list, so they appear only through the fill.
    /// </summary>
    private void GenerateRandomCloud(int minStarts, int minEnds, int minConnectors, int count)
    {
        int initialCount = count;

        CurrentCloud.Clear();

        List<Atom> starters = new List<Atom>();
        List<Atom> enders = new List<Atom>();
        List<Atom> connectors = new List<Atom>();

        foreach (Atom atom in ThisRoundUnusedAtoms)
        {
            switch (atom.GetAtomType())
            {
                case Atom.AtomType.OBJECT:
                    starters.Add(atom);
                    break;

                case Atom.AtomType.VERBPHRASE:
                    enders.Add(atom);
                    break;

                case Atom.AtomType.CONNECTOR:
                    connectors.Add(atom);
                    break;
            }
        }

        for (int i = 0; i < minStarts; ++i)
        {
            if (starters.Count == 0)
            {
                break;
            }

            int rnd = UnityEngine.Random.Range(0, starters.Count);
            Atom starter = starters[rnd];
            CurrentCloud.Add(starters[rnd]);
            if (ValidateUnusedAtoms(starters[rnd]))
            {
                // Removing every copy from the local list as well keeps the same object from being
                // drawn twice in this pass.
                starters.RemoveAll(x => x == starter);
            }

            count--;
        }

        for (int i = 0; i < minEnds; ++i)
        {
            if (enders.Count == 0)
            {
                break;
            }

            int rnd = UnityEngine.Random.Range(0, enders.Count);
            Atom ender = enders[rnd];
            CurrentCloud.Add(enders[rnd]);
            if (ValidateUnusedAtoms(enders[rnd]))
            {
                enders.RemoveAll(x => x == ender);
            }
            count--;
        }

        for (int i = 0; i < minConnectors; ++i)
        {
            if (connectors.Count == 0)
            {
                break;
            }

            int rnd = UnityEngine.Random.Range(0, connectors.Count);
            CurrentCloud.Add(connectors[rnd]);
            // A connector loses one pool copy and only the drawn entry in the local list, so a
            // repeated connector can still appear.
            ThisRoundUnusedAtoms.Remove(connectors[rnd]);
            connectors.RemoveAt(rnd);
            count--;
        }


        for (int i = 0; i < count; ++i)
        {
            if (ThisRoundUnusedAtoms.Count == 0)
            {
                break;
            }

            int rnd = UnityEngine.Random.Range(0, ThisRoundUnusedAtoms.Count);
            CurrentCloud.Add(ThisRoundUnusedAtoms[rnd]);
            ValidateUnusedAtoms(ThisRoundUnusedAtoms[rnd]);
        }

        // Shuffle atoms
        initialCount = Mathf.Min(initialCount, CurrentCloud.Count);
        // initialCount is capped at the cloud size just above. If the minimums add up to more than
        // count, the cloud holds more atoms than initialCount, and the shuffle keeps only the
        // first initialCount of them. For example, count 3 with minimums 2, 2 and 1 draws five
        // atoms and keeps three.
        List<int> oldIndices = new List<int>();
        List<int> newIndices = new List<int>();
        for (int i = 0; i < initialCount; ++i)
        {
            oldIndices.Add(i);
        }

        // Builds a permutation by repeatedly removing a random remaining index, so each position
        // is used exactly once.
        for (int i = 0; i < initialCount; ++i)
        {
            int index = UnityEngine.Random.Range(0, oldIndices.Count);
            int val = oldIndices[index];
            oldIndices.RemoveAt(index);
            newIndices.Add(val);
        }

        List<Atom> shuffledAtoms = new List<Atom>();
        for (int i = 0; i < initialCount; ++i)
        {
            shuffledAtoms.Add(CurrentCloud[newIndices[i]]);
        }

        CurrentCloud.Clear();
        CurrentCloud.AddRange(shuffledAtoms.GetRange(0, shuffledAtoms.Count));
    }

    /// <summary>
    /// One object and one verb phrase give their table value directly. Otherwise every object and
    /// verb phrase pair is scored: the first strictly highest pair counts in full and every other
    /// pair counts half. For example, pair values 4, 2 and 6 give 6 + 2 + 1 = 9. If no pair exceeds
    /// 0, the first pair counts in full, and an empty list on either side gives 0.
    /// </summary>
    private float ComputeScoreForAtoms(List<Atom> starters, List<Atom> enders)
    {
        float score = 0;
        if (starters.Count == 1 && enders.Count == 1)
        {
            return Values[starters[0].ID][enders[0].ID];
        }

        float maxValue = 0f;
        int maxIndex = 0;
        List<float> scores = new List<float>();

        foreach (Atom starter in starters)
        {
            foreach (Atom ender in enders)
            {
                float singleScore = Values[starter.ID][ender.ID];
                scores.Add(singleScore);

                if (singleScore > maxValue)
                {
                    maxValue = singleScore;
                    maxIndex = scores.Count - 1;
                }
            }
        }

        for (int i = 0; i < scores.Count; ++i)
        {
            if (i == maxIndex)
            {
                score += scores[i];
            }
            else
            {
                score += scores[i] / 2;
            }
        }

        return score;
    }

    /// <summary>
    /// Only a sentence ending in a verb phrase, or in a finisher whose FinisherScore is nonzero,
    /// can earn points. The total is rounded up with Mathf.Ceil.
    /// </summary>
    public override float ComputeCurrentRoundScoreForPlayer(int playerIndex, Dictionary<string, int> combos = null)
    {
        float score = 0;

        int atomCount = CurrentSentences[playerIndex].Atoms.Count;
        CurrentSentences[playerIndex].CheatSubjects();
        if (atomCount > 0)
        {
            Atom.AtomType lastAtomType = CurrentSentences[playerIndex].Atoms[atomCount - 1].GetAtomType();

            if (lastAtomType == Atom.AtomType.FINISHER && CurrentSentences[playerIndex].Atoms[atomCount - 1].FinisherScore == 0)
            {
                score = 0;
            }
            else if (lastAtomType == Atom.AtomType.VERBPHRASE || lastAtomType == Atom.AtomType.FINISHER)
            {
                List<Atom> starters = new List<Atom>();
                List<Atom> enders = new List<Atom>();
                bool needToSum = false;
                bool finished = false;

                // Objects before a run of verb phrases form one group, and an object arriving
                // after a verb phrase closes and scores the group. Example: OBJECT a, CONNECTOR,
                // OBJECT b, VERBPHRASE x, then a finisher with score 3. This scores a and b
                // against x, the higher pair in full and the other half, then adds 3.
                for (int j = 0; j < CurrentSentences[playerIndex].Atoms.Count; ++j)
                {
                    Atom atom = CurrentSentences[playerIndex].Atoms[j];
                    switch (atom.GetAtomType())
                    {
                        case Atom.AtomType.OBJECT:
                            if (needToSum)
                            {
                                score += ComputeScoreForAtoms(starters, enders);
                                starters.Clear();
                                enders.Clear();
                                needToSum = false;
                            }
                            starters.Add(atom);
                            break;

                        case Atom.AtomType.VERBPHRASE:
                            enders.Add(atom);
                            needToSum = true;
                            break;

                        case Atom.AtomType.CONNECTOR:
                            break;

                        case Atom.AtomType.FINISHER:
                            // A finisher without a positive score adds nothing for its group, but
                            // it still clears the group and marks the sentence finished.
                            if (atom.FinisherScore > 0f)
                            {
                                score += ComputeScoreForAtoms(starters, enders);
                                score += atom.FinisherScore;
                            }
                            starters.Clear();
                            enders.Clear();
                            finished = true;
                            break;
                    }
                }

                // An unfinished sentence still scores its last group if that group holds at least
                // one object and one verb phrase.
                if (!finished && starters.Count > 0 && enders.Count > 0)
                {
                    score += ComputeScoreForAtoms(starters, enders);
                }
            }
        }

        return Mathf.Ceil(score);
    }

    /// <summary>
    /// Passing closes the sentence text. An empty sentence becomes a random fail atom, and one not
    /// ending in a verb phrase or finisher gets "... " plus a fail atom. One ending in a verb
    /// phrase gets "!". Only the text beyond the previously shown length is sent to the player's
    /// display.
    /// </summary>
    public override void OnTurnEnd(int playerIndex, bool pass)
    {
        if (pass)
        {
            int shown = CurrentSentences[playerIndex].String.Length;
            int index = CurrentSentences[playerIndex].Atoms.Count;
            // With no atoms, the string is replaced rather than appended. Plurals still gets an
            // entry, so it stays parallel to Atoms.
            if (index == 0)
            {
                int rnd = UnityEngine.Random.Range(0, FailAtoms.Count);
                Atom failAtom = FailAtoms[rnd].GetComponent<Atom>();
                CurrentSentences[playerIndex].Atoms.Add(failAtom);
                CurrentSentences[playerIndex].String = failAtom.Text;
                CurrentSentences[playerIndex].Plurals.Add(false);
            }
            else if (!CurrentSentences[playerIndex].Atoms[index - 1].IsVerbphrase() && !CurrentSentences[playerIndex].Atoms[index - 1].IsFinisher())
            {
                int rnd = UnityEngine.Random.Range(0, FailAtoms.Count);
                Atom failAtom = FailAtoms[rnd].GetComponent<Atom>();
                CurrentSentences[playerIndex].Atoms.Add(failAtom);
                CurrentSentences[playerIndex].String += "... " + failAtom.Text;
                CurrentSentences[playerIndex].Plurals.Add(false);
            }
            else if (!CurrentSentences[playerIndex].Atoms[index - 1].IsFinisher())
            {
                CurrentSentences[playerIndex].String += "!";
            }

            GameBaseController.Instance.Players[playerIndex].AddToActiveSentence(CurrentSentences[playerIndex].String.Substring(shown), new NextTurnTypingListener());
        }

        CurrentPlayerIndex = -1;
    }

    public override void OnAtomChosen(Atom chosenAtom, int playerIndex)
    {
        int index = CurrentSentences[playerIndex].Atoms.Count;
        Atom lastAtom = index == 0 ? null : CurrentSentences[playerIndex].Atoms[index - 1];

        // Clearing first means a finisher, which adds nothing, leaves the player with no allowed
        // next type. A connector allows an object, and also a verb phrase only when it follows a
        // verb phrase.
        ValidNextAtomTypes[playerIndex].Clear();
        switch (chosenAtom.GetAtomType())
        {
            case Atom.AtomType.OBJECT:
                ValidNextAtomTypes[playerIndex].Add(Atom.AtomType.CONNECTOR);
                ValidNextAtomTypes[playerIndex].Add(Atom.AtomType.VERBPHRASE);
                break;

            case Atom.AtomType.VERBPHRASE:
                ValidNextAtomTypes[playerIndex].Add(Atom.AtomType.CONNECTOR);
                ValidNextAtomTypes[playerIndex].Add(Atom.AtomType.FINISHER);
                break;

            case Atom.AtomType.CONNECTOR:
                ValidNextAtomTypes[playerIndex].Add(Atom.AtomType.OBJECT);
                if (lastAtom.IsVerbphrase())
                {
                    ValidNextAtomTypes[playerIndex].Add(Atom.AtomType.VERBPHRASE);
                }
                break;
        }

        // Handle sentence
        string stringToAppend = string.Empty;
        if (chosenAtom.IsFinisher())
        {
            stringToAppend = ", " + chosenAtom.Text;
            CurrentSentences[playerIndex].String += stringToAppend;
            CurrentSentences[playerIndex].Plurals.Add(false);
        }
        else if (chosenAtom.IsVerbphrase())
        {
            // Computed before the chosen atom is appended below, so it counts only the objects
            // already in the sentence.
            bool plural = ShouldNextEnderBePlural(playerIndex);
            stringToAppend = " " + ((plural) ? chosenAtom.TextPlural : chosenAtom.Text);
            CurrentSentences[playerIndex].String += stringToAppend;
            CurrentSentences[playerIndex].Plurals.Add(plural);
        }
        else
        {
            // The first atom of a sentence is capitalised, and later ones get a leading space.
            if (index == 0)
            {
                stringToAppend = chosenAtom.Text.Substring(0, 1).ToUpper();
                stringToAppend += chosenAtom.Text.Substring(1);
            }
            else
            {
                stringToAppend += " " + chosenAtom.Text;
            }
            CurrentSentences[playerIndex].String += stringToAppend;
            CurrentSentences[playerIndex].Plurals.Add(false);
        }
        GameBaseController.Instance.Players[playerIndex].AddToActiveSentence(stringToAppend, new NextTurnTypingListener(chosenAtom.IsConnector()));

        // Appending last keeps index and lastAtom above referring to the sentence before this
        // choice. Each branch has already added one Plurals entry for this atom.
        CurrentSentences[playerIndex].Atoms.Add(chosenAtom);
    }

    /// <summary>
    /// Walks back from the last atom counting objects, where the one with ID "YOU" counts as two.
    /// It stops at the first verb phrase met after at least one object, and a finisher returns
    /// false at once. Example: OBJECT a, CONNECTOR, OBJECT b counts 2, so the result is plural.
    /// OBJECT a, VERBPHRASE x, CONNECTOR passes the verb phrase while the count is still 0, counts
    /// a and returns false.
    /// </summary>
    public override bool ShouldNextEnderBePlural(int playerIndex, int phraseIndex = -1)
    {
        int count = 0;
        int lastAtomIndex = CurrentSentences[playerIndex].Atoms.Count - 1;

        for (int i = lastAtomIndex; i >= 0; --i)
        {
            switch (CurrentSentences[playerIndex].Atoms[i].GetAtomType())
            {
                case Atom.AtomType.OBJECT:
                    count++;
                    if (CurrentSentences[playerIndex].Atoms[i].ID == "YOU")
                    {
                        count++;
                    }
                    break;

                case Atom.AtomType.VERBPHRASE:
                    if (count > 0)
                    {
                        // Stop
                        i = -1;
                    }
                    break;

                case Atom.AtomType.CONNECTOR:
                    break;

                case Atom.AtomType.FINISHER:
                    return false;
            }
        }

        return count > 1;
    }
}
