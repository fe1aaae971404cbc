/*
 * Chooses the next atom by reading the last atom of this player's sentence. That atom sets a
 * preferred type and a fallback type. The preferred type is searched on the cloud and then in the
 * hand, and the fallback is searched the same way when it differs. If nothing matches, the player
 * takes tea when it has not been drunk yet, and passes otherwise.
 */
using System.Collections.Generic;
using UnityEngine;

public class AINGStrategyFast : AIStrategy
{
    /// <summary>
    /// When true, every state that would call for a finisher returns PassChoice instead.
    /// </summary>
    private bool NoFinisher;

    public AINGStrategyFast(string name, bool noFinisher)
        : base(name)
    {
        this.NoFinisher = noFinisher;
    }

    public override AIController.AIChoice MakeChoice(int gentelmanIndex)
    {
        Debug.Log("AIStrategyFast::MakeChoice");

        // type1 is the preferred atom type and type2 the fallback. When both are equal, only one
        // type is searched.
        Atom.AtomType type1 = Atom.AtomType.OBJECT;
        Atom.AtomType type2 = Atom.AtomType.OBJECT;
        int atomIndex = NOT_FOUND;
        AIController.AIChoice.Choice atomPlace;

        List<Atom> atoms = AtomManager.Instance.CurrentSentences[gentelmanIndex].Atoms;

        // An empty sentence always starts with an object.
        if (atoms.Count == 0)
        {
            type1 = Atom.AtomType.OBJECT;
        }
        else
        {
            int index = atoms.Count - 1;

            switch (atoms[index].GetAtomType())
            {
                case Atom.AtomType.OBJECT:
                    // If IsSubject holds for the last object, a finisher is sought. Otherwise a
                    // predicate is preferred, with a verbphrase as fallback.
                    if (IsSubject(gentelmanIndex, index))
                    {
                        if (NoFinisher)
                        {
                            return AIController.PassChoice;
                        }

                        type2 = type1 = Atom.AtomType.FINISHER;
                    }
                    else
                    {
                        type1 = Atom.AtomType.PREDICATE;
                        type2 = Atom.AtomType.VERBPHRASE;
                    }

                    break;

                case Atom.AtomType.PREDICATE:
                    type2 = type1 = Atom.AtomType.OBJECT;
                    break;

                case Atom.AtomType.VERBPHRASE:
                    if (NoFinisher)
                    {
                        return AIController.PassChoice;
                    }

                    type2 = type1 = Atom.AtomType.FINISHER;
                    break;

                case Atom.AtomType.CONNECTOR:
                    // Reads the atom before the connector, so at least one atom must precede it.
                    // The next atom repeats that atom's type. For any other type, both types stay
                    // OBJECT.
                    if (atoms[index - 1].IsObject())
                    {
                        type2 = type1 = Atom.AtomType.OBJECT;
                    }
                    else if (atoms[index - 1].IsVerbphrase())
                    {
                        type2 = type1 = Atom.AtomType.VERBPHRASE;
                    }
                    else if (atoms[index - 1].IsPredicate())
                    {
                        type2 = type1 = Atom.AtomType.PREDICATE;
                    }
                    break;

                // Any last type not listed above, such as a finisher, ends the turn with a pass.
                default:
                    Debug.Log("AIStrategyFast::MakeChoice: PASS because of last atom type " + atoms[index].GetAtomType());
                    return AIController.PassChoice;
            }
        }

        // Search order, for example after a non-subject object: predicate on cloud, predicate in
        // hand, verbphrase on cloud, verbphrase in hand.
        atomPlace = AIController.AIChoice.Choice.CLOUD;
        atomIndex = ChooseFromCloud(type1);

        if (atomIndex == NOT_FOUND)
        {
            atomPlace = AIController.AIChoice.Choice.HAND;
            atomIndex = ChooseFromHand(gentelmanIndex, type1);
        }

        if (atomIndex == NOT_FOUND && type1 != type2)
        {
            atomPlace = AIController.AIChoice.Choice.CLOUD;
            atomIndex = ChooseFromCloud(type2);

            if (atomIndex == NOT_FOUND)
            {
                atomPlace = AIController.AIChoice.Choice.HAND;
                atomIndex = ChooseFromHand(gentelmanIndex, type2);
            }
        }

        if (atomIndex == NOT_FOUND)
        {
            // Tea replaces the pass only until the player has drunk it. After that, an empty
            // search passes.
            if (!GameBaseController.Instance.Players[gentelmanIndex].HasDrunkTea())
            {
                return AIController.TeaChoice;
            }

            Debug.Log("AIStrategyFast::MakeChoice: PASS");
            return AIController.PassChoice;
        }

        Debug.Log("AIStrategyFast::MakeChoice: " + atomPlace + " " + atomIndex);
        return new AIController.AIChoice(atomPlace, atomIndex);
    }
}
