/*
 * Picks the next atom for a short sentence. It reads the type of the last atom in the player's
 * sentence and asks for the type that follows it. It takes the first unused atom of that type from
 * the cloud, then from the hand. If none is found, it falls back to tea once and then to passing.
 */
using UnityEngine;

public class AIStrategyFast : AIStrategy
{
    public AIStrategyFast() : base("fast")
    {

    }

    public override AIController.AIChoice MakeChoice(int gentelmanIndex)
    {
        Debug.Log("AIStrategyFast::MakeChoice");

        Atom.AtomType type = Atom.AtomType.OBJECT;
        int index = NOT_FOUND;

        var AtomsList = AtomManager.Instance.CurrentSentences[gentelmanIndex].Atoms;
        if (AtomsList.Count == 0)
        {
            type = Atom.AtomType.OBJECT;
        }
        else
        {
            int indexOfLastAtomInSentence = AtomsList.Count - 1;
            // An object leads to a verb phrase, and a verb phrase to a finisher. After a
            // connector, the type before the connector is repeated, so OBJECT, CONNECTOR asks for
            // another object. If the atom before the connector is neither type, type keeps its
            // OBJECT start.
            switch (AtomsList[indexOfLastAtomInSentence].GetAtomType())
            {
                case Atom.AtomType.OBJECT:
                    type = Atom.AtomType.VERBPHRASE;
                    break;

                case Atom.AtomType.VERBPHRASE:
                    type = Atom.AtomType.FINISHER;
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
                // A sentence ending in any other type cannot be extended by this strategy.
                case Atom.AtomType.PREDICATE:
                case Atom.AtomType.CONTINUATION:
                case Atom.AtomType.FAIL:
                default:
                    Debug.Log("AIStrategyFast::MakeChoice: PASS because of last atom type " + AtomsList[indexOfLastAtomInSentence].GetAtomType());
                    return AIController.PassChoice;
            }
        }

        AIController.AIChoice.Choice choice = AIController.AIChoice.Choice.CLOUD;
        index = ChooseFromCloud(type);

        if (index == NOT_FOUND)
        {
            choice = AIController.AIChoice.Choice.HAND;
            index = ChooseFromHand(gentelmanIndex, type);
        }

        if (index == NOT_FOUND)
        {
            // Tea is offered only while the player has not drunk it, and AIController then asks
            // this strategy again.
            if (!GameBaseController.Instance.Players[gentelmanIndex].HasDrunkTea())
            {
                return AIController.TeaChoice;
            }

            Debug.Log("AIStrategyFast::MakeChoice: PASS");
            return AIController.PassChoice;
        }

        Debug.Log("AIStrategyFast::MakeChoice: " + choice + " " + index);
        return new AIController.AIChoice(choice, index);
    }
}
