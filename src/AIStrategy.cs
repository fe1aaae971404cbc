/*
 * Base for AI strategies: each subclass returns an AIChoice for one player, and these helpers read
 * the board for it. Cloud searches walk Cloud.Instance.CloudButtons up to the length of
 * AtomManager.Instance.CurrentCloud, and hand searches walk the player's Hand buttons. Both skip
 * buttons marked Used and match on the held atom's type. Finders return the first matching index
 * or NOT_FOUND, and counters return how many match. IsSubject reads the player's current sentence
 * instead of the buttons.
 */
using UnityEngine;

public abstract class AIStrategy
{
    /// <summary>
    /// Returned by every search when no unused slot holds the wanted type. It equals the -1 that
    /// AIChoice uses as its default index.
    /// </summary>
    public const int NOT_FOUND = -1;

    public string Name;

    protected AIStrategy(string name)
    {
        this.Name = name;
    }

    public abstract AIController.AIChoice MakeChoice(int gentelmanIndex);

    protected int ChooseFromCloud(Atom.AtomType type)
    {
        // The bound comes from the manager's CurrentCloud but each slot is read from CloudButtons,
        // so CloudButtons must have at least that many entries in the same order.
        for (int i = 0; i < AtomManager.Instance.CurrentCloud.Count; ++i)
        {
            CloudButton b = Cloud.Instance.CloudButtons[i];
            if (b.Used)
            {
                continue;
            }

            if (b.AtomHolder.Atom.GetAtomType() == type)
            {
                return i;
            }
        }

        return NOT_FOUND;
    }

    protected int ChooseFromHand(int gentelmanIndex, Atom.AtomType type)
    {
        for (int i = 0; i < GameBaseController.Instance.Players[gentelmanIndex].Hand.Length; ++i)
        {
            HandButton b = GameBaseController.Instance.Players[gentelmanIndex].Hand[i];
            if (b.Used)
            {
                continue;
            }

            if (b.AtomHolder.Atom.GetAtomType() == type)
            {
                return i;
            }
        }

        return NOT_FOUND;
    }

    /// <summary>
    /// The cloud is searched before the hand, and choice tells where the returned index points.
    /// choice ends as HAND even when the hand has no connector either, so callers must test the
    /// index against NOT_FOUND before trusting choice.
    /// </summary>
    protected int FindConnector(int gentelmanIndex, out AIController.AIChoice.Choice choice)
    {
        choice = AIController.AIChoice.Choice.CLOUD;
        int result = FindConnectorOnCloud();

        if (result == NOT_FOUND)
        {
            choice = AIController.AIChoice.Choice.HAND;
            result = FindConnectorOnHand(gentelmanIndex);
        }

        return result;
    }

    protected int FindAtomOnCloud(Atom.AtomType type)
    {
        for (int i = 0; i < AtomManager.Instance.CurrentCloud.Count; ++i)
        {
            CloudButton b = Cloud.Instance.CloudButtons[i];
            if (b.Used)
            {
                continue;
            }

            if (b.AtomHolder.Atom.GetAtomType() == type)
            {
                return i;
            }
        }

        return NOT_FOUND;
    }

    protected int FindAtomOnHand(int gentelmanIndex, Atom.AtomType type)
    {
        for (int i = 0; i < GameBaseController.Instance.Players[gentelmanIndex].Hand.Length; ++i)
        {
            HandButton b = GameBaseController.Instance.Players[gentelmanIndex].Hand[i];
            if (b.Used)
            {
                continue;
            }

            if (b.AtomHolder.Atom.GetAtomType() == type)
            {
                return i;
            }
        }

        return NOT_FOUND;
    }

    protected int FindConnectorOnCloud()
    {
        return FindAtomOnCloud(Atom.AtomType.CONNECTOR);
    }

    protected int FindConnectorOnHand(int gentelmanIndex)
    {
        return FindAtomOnHand(gentelmanIndex, Atom.AtomType.CONNECTOR);
    }
    
    /// <summary>
    /// Total over the cloud and this player's hand. For example, one unused object in the cloud and
    /// two in hand give 3.
    /// </summary>
    protected int HowManyAtomsOfType(int gentelmanIndex, Atom.AtomType type)
    {
        return HowManyAtomsOfTypeOnCloud(type) + HowManyAtomsOfTypeOnHand(gentelmanIndex, type);
    }

    protected int HowManyAtomsOfTypeOnCloud(Atom.AtomType type)
    {
        int count = 0;
        for (int i = 0; i < AtomManager.Instance.CurrentCloud.Count; ++i)
        {
            CloudButton b = Cloud.Instance.CloudButtons[i];
            if (b.Used)
            {
                continue;
            }

            if (b.AtomHolder.Atom.GetAtomType() == type)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Counts unused cloud slots of any type.
    /// </summary>
    protected int HowManyAtomsOnCloud()
    {
        int count = 0;
        for (int i = 0; i < AtomManager.Instance.CurrentCloud.Count; ++i)
        {
            CloudButton b = Cloud.Instance.CloudButtons[i];
            if (b.Used)
            {
                continue;
            }

            count++;
        }
        return count;
    }

    protected int HowManyAtomsOfTypeOnHand(int gentelmanIndex, Atom.AtomType type)
    {
        int count = 0;
        for (int i = 0; i < GameBaseController.Instance.Players[gentelmanIndex].Hand.Length; ++i)
        {
            HandButton b = GameBaseController.Instance.Players[gentelmanIndex].Hand[i];
            if (b.Used)
            {
                continue;
            }

            if (b.AtomHolder.Atom.GetAtomType() == type)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Returns true when, before atomIndex, the latest predicate has been followed by at most one
    /// object. A second object after it clears the flag, and only a new predicate sets it again.
    /// All other types are ignored.
    /// </summary>
    protected bool IsSubject(int gentelmanIndex, int atomIndex)
    {
        // The first atom has nothing before it, so it never counts as a subject.
        if (atomIndex == 0)
        {
            return false;
        }

        AtomManager atomManager = AtomManager.Instance;
        bool foundPredicate = false;
        int objectFoundSinceLastPredicate = 0;

        // Example: OBJECT, PREDICATE, OBJECT with atomIndex 3 sets the flag at 1 and counts one
        // object at 2, giving true. PREDICATE, OBJECT, OBJECT gives false, because the second
        // object finds the count already at 1.
        for (int i = 0; i < atomIndex; ++i)
        {
            var type = atomManager.CurrentSentences[gentelmanIndex].Atoms[i].GetAtomType();
            if (type == Atom.AtomType.OBJECT)
            {
                if (foundPredicate && objectFoundSinceLastPredicate == 0)
                {
                    objectFoundSinceLastPredicate++;
                }
                else
                {
                    foundPredicate = false;
                }
            }
            else if (type == Atom.AtomType.PREDICATE)
            {
                foundPredicate = true;
                objectFoundSinceLastPredicate = 0;
            }
        }

        return foundPredicate;
    }
}
