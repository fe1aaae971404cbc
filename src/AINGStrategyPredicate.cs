/*
 * Picks the next atom for this player's sentence, steering it toward predicates and connectors.
 * The last atom selects a preferred type and a fallback type, which are searched on the cloud and
 * then in the hand. One exception is a last verbphrase: a connector from FindConnector can be
 * returned at once. When no atom is found, tea is chosen if not yet drunk, and the turn passes
 * otherwise.
 */
using System.Collections.Generic;
using UnityEngine;

public class AINGStrategyPredicate : AIStrategy
{
    public AINGStrategyPredicate()
        : base("predicate")
    {
    }

    public override AIController.AIChoice MakeChoice(int gentelmanIndex)
    {
        Debug.Log("AINGStrategyPredicate::MakeChoice");

        Atom.AtomType type1 = Atom.AtomType.OBJECT;
        Atom.AtomType type2 = Atom.AtomType.OBJECT;
        int atomIndex = NOT_FOUND;
        int connectorIndex = NOT_FOUND;
        // Only FindConnector in the verbphrase case assigns atomPlace before the search. The
        // search below overwrites it.
        AIController.AIChoice.Choice atomPlace = AIController.AIChoice.Choice.PASS;

        List<Atom> atoms = AtomManager.Instance.CurrentSentences[gentelmanIndex].Atoms;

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
                    // A last object for which IsSubject fails wants a predicate, with a verbphrase
                    // fallback.
                    if (!IsSubject(gentelmanIndex, index))
                    {
                        type1 = Atom.AtomType.PREDICATE;
                        type2 = Atom.AtomType.VERBPHRASE;
                    }
                    else if (HowManyAtomsOfType(gentelmanIndex, Atom.AtomType.OBJECT) +
                             HowManyAtomsOfType(gentelmanIndex, Atom.AtomType.VERBPHRASE) > 0)
                    {
                        type1 = Atom.AtomType.CONNECTOR;
                        type2 = Atom.AtomType.FINISHER;
                    }
                    else
                    {
                        type2 = type1 = Atom.AtomType.FINISHER;
                    }

                    break;

                case Atom.AtomType.VERBPHRASE:
                    // Last atom is a verbphrase. The connector found here is returned directly
                    // when any object or verbphrase is counted. Otherwise a finisher is sought.
                    connectorIndex = FindConnector(gentelmanIndex, out atomPlace);

                    if (connectorIndex == NOT_FOUND)
                    {
                        type2 = type1 = Atom.AtomType.FINISHER;
                    }
                    else if (HowManyAtomsOfType(gentelmanIndex, Atom.AtomType.OBJECT) > 0 ||
                             HowManyAtomsOfType(gentelmanIndex, Atom.AtomType.VERBPHRASE) > 0)
                    {
                        atomIndex = connectorIndex;
                    }
                    else
                    {
                        type2 = type1 = Atom.AtomType.FINISHER;
                    }

                    break;

                case Atom.AtomType.PREDICATE:
                    type2 = type1 = Atom.AtomType.OBJECT;
                    break;

                case Atom.AtomType.CONNECTOR:
                    // Reads the atom before the connector, so at least one atom must precede it.
                    // After a subject object, a predicate (fallback verbphrase) is wanted when
                    // objects are counted, else a verbphrase (fallback object). After a
                    // non-subject object, only an object is wanted.
                    if (atoms[index - 1].IsObject())
                    {
                        if (IsSubject(gentelmanIndex, index - 1))
                        {
                            if (HowManyAtomsOfType(gentelmanIndex, Atom.AtomType.OBJECT) > 0)
                            {
                                type1 = Atom.AtomType.PREDICATE;
                                type2 = Atom.AtomType.VERBPHRASE;
                            }
                            else
                            {
                                type1 = Atom.AtomType.VERBPHRASE;
                                type2 = Atom.AtomType.OBJECT;
                            }
                        }
                        else
                        {
                            type1 = Atom.AtomType.OBJECT;
                        }
                    }

                    if (atoms[index - 1].IsPredicate())
                    {
                        type2 = type1 = Atom.AtomType.PREDICATE;
                    }
                    else if (atoms[index - 1].IsVerbphrase())
                    {
                        type1 = Atom.AtomType.VERBPHRASE;

                        if (HowManyAtomsOfType(gentelmanIndex, Atom.AtomType.OBJECT) > 0)
                        {
                            type2 = Atom.AtomType.PREDICATE;
                        }
                    }

                    break;

                default:
                    // Any last type not handled above ends the turn with a pass.
                    Debug.Log("AIStrategyFast::MakeChoice: PASS because of last atom type " + atoms[index].GetAtomType());
                    return AIController.PassChoice;
            }
        }

        // Skipped when a connector was already chosen in the verbphrase case.
        if (atomIndex == NOT_FOUND)
        {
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
                // Tea is offered before passing, but only while the player has not drunk it.
                if (!GameBaseController.Instance.Players[gentelmanIndex].HasDrunkTea())
                {
                    return AIController.TeaChoice;
                }

                Debug.Log("AIStrategyFast::MakeChoice: PASS");
                return AIController.PassChoice;
            }
        }

        Debug.Log("AIStrategyFast::MakeChoice: " + atomPlace + " " + atomIndex);
        return new AIController.AIChoice(atomPlace, atomIndex);
    }
}
