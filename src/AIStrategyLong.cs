/*
 * Builds longer sentences by inserting a connector whenever something usable could follow it.
 * Otherwise it follows the same object, verb phrase, finisher order as the fast strategy. A
 * connector found by FindConnector is returned directly, together with the cloud or hand source it
 * reported. Every other case falls through to the cloud-then-hand search, then tea, then pass.
 */
using UnityEngine;

public class AIStrategyLong : AIStrategy
{
    public AIStrategyLong() : base("long")
    {

    }

    public override AIController.AIChoice MakeChoice(int gentelmanIndex)
    {
        Debug.Log("AIStrategyLong::MakeChoice");

        Atom.AtomType type = Atom.AtomType.OBJECT;
        int index = NOT_FOUND;
        int connectorIndex = NOT_FOUND;
        // Stays PASS unless FindConnector or the later search sets it.
        AIController.AIChoice.Choice choice = AIController.AIChoice.Choice.PASS;

        var AtomsList = AtomManager.Instance.CurrentSentences[gentelmanIndex].Atoms;
        
        if (AtomsList.Count == 0)
        {
            type = Atom.AtomType.OBJECT;
        }
        else
        {
            int indexOfLastAtomInSentence = AtomsList.Count - 1;
            switch (AtomsList[indexOfLastAtomInSentence].GetAtomType())
            {
                case Atom.AtomType.OBJECT:
                    // After an object, a connector is taken only if at least one unused object
                    // remains on the cloud or in hand to follow it. Otherwise a verb phrase is
                    // sought. For example, one connector in hand and no objects anywhere give type
                    // VERBPHRASE.
                    connectorIndex = FindConnector(gentelmanIndex, out choice);
                    if (connectorIndex == NOT_FOUND)
                    {
                        type = Atom.AtomType.VERBPHRASE;
                    }
                    else
                    {
                        if (HowManyAtomsOfType(gentelmanIndex, Atom.AtomType.OBJECT) > 0)
                        {
                            index = connectorIndex;
                        }
                        else
                        {
                            index = NOT_FOUND;
                            type = Atom.AtomType.VERBPHRASE;
                        }
                    }
                    break;

                case Atom.AtomType.VERBPHRASE:
                    // After a verb phrase, a connector may be followed by an object or another
                    // verb phrase, so either kind counts here. With neither available, a finisher
                    // is sought.
                    connectorIndex = FindConnector(gentelmanIndex, out choice);
                    if (connectorIndex == NOT_FOUND)
                    {
                        type = Atom.AtomType.FINISHER;
                    }
                    else if (HowManyAtomsOfType(gentelmanIndex, Atom.AtomType.OBJECT) > 0 || HowManyAtomsOfType(gentelmanIndex, Atom.AtomType.VERBPHRASE) > 0)
                    {
                        index = connectorIndex;
                    }
                    else
                    {
                        type = Atom.AtomType.FINISHER;
                    }
                    break;

                case Atom.AtomType.CONNECTOR:
                    if (AtomsList[indexOfLastAtomInSentence - 1].IsObject())
                    {
                        type = Atom.AtomType.OBJECT;
                    }
                    else if (AtomsList[indexOfLastAtomInSentence - 1].IsVerbphrase())
                    {
                        type = Atom.AtomType.VERBPHRASE;
                    }
                    break;

                case Atom.AtomType.FINISHER:
                case Atom.AtomType.PREDICATE:
                case Atom.AtomType.CONTINUATION:
                case Atom.AtomType.FAIL:
                default:
                    Debug.Log("AIStrategyFast::MakeChoice: PASS because of last atom type " + AtomsList[indexOfLastAtomInSentence].GetAtomType());
                    return AIController.PassChoice;
            }
        }

        // index is already set only when a connector was picked above. In that case choice holds
        // the connector's source, and this search is skipped.
        if (index == NOT_FOUND)
        {
            choice = AIController.AIChoice.Choice.CLOUD;
            index = ChooseFromCloud(type);

            if (index == NOT_FOUND)
            {
                choice = AIController.AIChoice.Choice.HAND;
                index = ChooseFromHand(gentelmanIndex, type);
            }

            if (index == NOT_FOUND)
            {
                if (!GameBaseController.Instance.Players[gentelmanIndex].HasDrunkTea())
                {
                    return AIController.TeaChoice;
                }

                Debug.Log("AIStrategyFast::MakeChoice: PASS");
                return AIController.PassChoice;
            }
        }

        Debug.Log("AIStrategyFast::MakeChoice: " + choice + " " + index);
        return new AIController.AIChoice(choice, index);
    }
}
