/*
 * Reacts to the opponent's last atom by taking, from the cloud only, an atom of the type that
 * opponent would need next. It does this only when exactly one such atom is on the cloud. Every
 * other case, and a failed cloud search, is delegated to the strategy registered as "long". When
 * this player's own sentence is empty, it simply takes an object from the cloud.
 */
using System.Collections.Generic;
using UnityEngine;

public class AIStrategyDisturb : AIStrategy
{
    public AIStrategyDisturb()
        : base("disturb")
    {
    }

    public override AIController.AIChoice MakeChoice(int gentelmanIndex)
    {
        Debug.Log("AIStrategyDisturb::MakeChoice");

        Atom.AtomType type = Atom.AtomType.OBJECT;
        int atomIndex = NOT_FOUND;
        AIController.AIChoice.Choice atomPlace;

        List<Atom> myAtoms = AtomManager.Instance.CurrentSentences[gentelmanIndex].Atoms;
        // (gentelmanIndex + 1) % 2 is the opponent: player 0 maps to 1 and player 1 to 0.
        List<Atom> hisAtoms = AtomManager.Instance.CurrentSentences[(gentelmanIndex + 1) % 2].Atoms;

        if (myAtoms.Count == 0)
        {
            type = Atom.AtomType.OBJECT;
        }
        else
        {
            // An opponent with no atoms gives nothing to react to.
            if (hisAtoms.Count == 0)
            {
                return AIController.Instance.Strategies["long"].MakeChoice(gentelmanIndex);
            }

            int lastHisIndex = hisAtoms.Count - 1;

            switch (hisAtoms[lastHisIndex].GetAtomType())
            {
                case Atom.AtomType.OBJECT:
                    // Exactly one verbphrase on the cloud is required. With zero or several,
                    // "long" decides.
                    if (HowManyAtomsOfTypeOnCloud(Atom.AtomType.VERBPHRASE) == 1)
                        type = Atom.AtomType.VERBPHRASE;
                    else
                        return AIController.Instance.Strategies["long"].MakeChoice(gentelmanIndex);

                    break;

                case Atom.AtomType.VERBPHRASE:
                    return AIController.Instance.Strategies["long"].MakeChoice(gentelmanIndex);

                case Atom.AtomType.CONNECTOR:
                    // Reads the atom before the opponent's connector, so at least one atom must
                    // precede it. If it is neither an object nor a verbphrase, type stays OBJECT.
                    if (hisAtoms[lastHisIndex - 1].IsObject())
                    {
                        if (HowManyAtomsOfTypeOnCloud(Atom.AtomType.OBJECT) == 1)
                            type = Atom.AtomType.OBJECT;
                        else
                            return AIController.Instance.Strategies["long"].MakeChoice(gentelmanIndex);
                    }
                    else if (hisAtoms[lastHisIndex - 1].IsVerbphrase())
                    {
                        if (HowManyAtomsOfTypeOnCloud(Atom.AtomType.VERBPHRASE) == 1)
                            type = Atom.AtomType.VERBPHRASE;
                        else
                            return AIController.Instance.Strategies["long"].MakeChoice(gentelmanIndex);
                    }

                    break;

                default:
                    return AIController.Instance.Strategies["long"].MakeChoice(gentelmanIndex);
            }
        }

        // Only the cloud is searched. The hand is never used here, and a miss falls back to
        // "long".
        atomPlace = AIController.AIChoice.Choice.CLOUD;
        atomIndex = ChooseFromCloud(type);

        if (atomIndex == NOT_FOUND)
        {
            return AIController.Instance.Strategies["long"].MakeChoice(gentelmanIndex);
        }

        Debug.Log("AIStrategyDisturb::MakeChoice: " + atomPlace + " " + atomIndex);
        return new AIController.AIChoice(atomPlace, atomIndex);
    }
}
