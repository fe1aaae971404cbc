/// <summary>
/// Picks a continuation atom when the cloud holds fewer than 4 atoms and the opponent's sentence
/// has fewer than 5 atoms. It checks the cloud first and then this player's hand. Otherwise, or
/// when neither has one, it hands the turn to the strategy registered as "predicate_cont".
/// </summary>
public class AINGStrategyContinuation : AIStrategy
{
    public AINGStrategyContinuation()
        : base("连续")
    {
    }

    public override AIController.AIChoice MakeChoice(int gentelmanIndex)
    {
        // (gentelmanIndex + 1) % 2 selects the opponent's sentence, mapping player 0 to 1 and
        // player 1 to 0.
        if (HowManyAtomsOnCloud() < 4 &&
            AtomManager.Instance.CurrentSentences[(gentelmanIndex + 1) % 2].Atoms.Count < 5)
        {
            int continuationIndex = FindAtomOnCloud(Atom.AtomType.CONTINUATION);

            if (continuationIndex != NOT_FOUND)
            {
                return new AIController.AIChoice(AIController.AIChoice.Choice.CLOUD, continuationIndex);
            }

            continuationIndex = FindAtomOnHand(gentelmanIndex, Atom.AtomType.CONTINUATION);

            if (continuationIndex != NOT_FOUND)
            {
                return new AIController.AIChoice(AIController.AIChoice.Choice.HAND, continuationIndex);
            }
        }

        return AIController.Instance.Strategies["predicate_cont"].MakeChoice(gentelmanIndex);
    }
}
