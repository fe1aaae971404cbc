/// <summary>
/// Wraps another strategy and runs it first. Its choice is returned unchanged unless it is a pass.
/// A pass is also kept when AtomManager reports this player's sentence can be finished. Otherwise
/// the pass is replaced by a continuation atom, taken from the cloud first and then the hand.
/// </summary>
public class AINGStrategyContinuationWrapper : AIStrategy
{
    /// <summary>
    /// Inner strategy, called exactly once per MakeChoice.
    /// </summary>
    private AIStrategy Wrapped;

    public AINGStrategyContinuationWrapper(string name, AIStrategy wrapped)
        : base(name)
    {
        this.Wrapped = wrapped;
    }

    public override AIController.AIChoice MakeChoice(int gentelmanIndex)
    {
        AIController.AIChoice result = Wrapped.MakeChoice(gentelmanIndex);

        if (result.Chosen == AIController.AIChoice.Choice.PASS)
        {
            if (AtomManager.Instance.SentenceCanBeFinished(gentelmanIndex))
            {
                return result;
            }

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

        return result;
    }
}
