/*
 * Drives a computer-controlled player. A singleton, created on first use and kept across scenes,
 * holds a table of named AIStrategy objects and one active strategy. On each MakeChoice it turns
 * that strategy's AIChoice into a call on the cloud, the game controller or the controlled
 * PersonController. GameSettings.Instance.NewGrammar at load time decides which strategies exist.
 * A random pool, with some entries repeated to weight them, feeds SetRandomStrategy. Gentelman
 * must be assigned and a strategy chosen before MakeChoice runs.
 */
using System.Collections.Generic;
using UnityEngine;

public class AIController : MonoBehaviour
{
    public PersonController Gentelman;

    private static AIController _Instance = null;
    public static AIController Instance
    {
        get
        {
            if (_Instance == null)
            {
                // Building the GameObject and component on first access needs no scene setup. Load
                // fills Strategies before the instance is returned, and DontDestroyOnLoad keeps it
                // alive across scene changes.
                _Instance = (new GameObject { name = "AIController" }).AddComponent<AIController>();
                _Instance.Load();
                DontDestroyOnLoad(_Instance);
            }
            return _Instance;
        }
    }

    public Dictionary<string, AIStrategy> Strategies = new Dictionary<string, AIStrategy>();

    private List<AIStrategy> RandomStrategies;

    private AIStrategy ChosenStrategy;

    /// <summary>
    /// Shared instances that strategies return for pass and tea. Their fields are public, so
    /// changing one changes every later pass or tea choice.
    /// </summary>
    public static AIChoice PassChoice = new AIChoice(AIChoice.Choice.PASS);
    public static AIChoice TeaChoice = new AIChoice(AIChoice.Choice.TEA);

    private void Load()
    {
        if (!GameSettings.Instance.NewGrammar)
        {
            Strategies.Add("fast", new AIStrategyFast());
            Strategies.Add("long", new AIStrategyLong());
            Strategies.Add("disturb", new AIStrategyDisturb());
            // Only the new-grammar branch picks a strategy during loading. With the old grammar,
            // ChosenStrategy stays unset until SetStrategy or SetRandomStrategy is called.
            RandomStrategies = new List<AIStrategy>(Strategies.Values);
        }
        else
        {
            Strategies.Add("fast_no_finisher", new AINGStrategyFast("fast_no_finisher", true));
            Strategies.Add("fast", new AINGStrategyFast("fast", false));
            Strategies.Add("long", new AINGStrategyLong());
            Strategies.Add("predicate", new AINGStrategyPredicate());
            // Each wrapper receives a strategy already in the dictionary, so these lines must stay
            // after the entries they wrap.
            Strategies.Add("fast_cont", new AINGStrategyContinuationWrapper("fast_cont", Strategies["fast"]));
            Strategies.Add("long_cont", new AINGStrategyContinuationWrapper("long_cont", Strategies["long"]));
            Strategies.Add("predicate_cont", new AINGStrategyContinuationWrapper("predicate_cont", Strategies["predicate"]));
            Strategies.Add("连续", new AINGStrategyContinuation());

            RandomStrategies = new List<AIStrategy>();
            foreach (var entry in Strategies)
            {
                RandomStrategies.Add(entry.Value);
            }
            // Adding these two again gives them two slots each in a ten-entry pool, so each has 2
            // in 10 odds against 1 in 10 for each of the other six.
            RandomStrategies.Add(Strategies["fast_no_finisher"]);
            RandomStrategies.Add(Strategies["fast"]);

            SetRandomStrategy();
        }
    }

    public void MakeChoice()
    {
        print("MakeChoice");
        AIChoice chosen = ChosenStrategy.MakeChoice(Gentelman.Index);

        switch (chosen.Chosen)
        {
            case AIChoice.Choice.CLOUD:
                Cloud.Instance.CloudButtons[chosen.Index].OnUsed(true);
                GameBaseController.Instance.OnCloudButton(chosen.Index);
                break;

            case AIChoice.Choice.HAND:
                Gentelman.OnHandButton(chosen.Index);
                break;

            case AIChoice.Choice.TEA:
                Gentelman.OnDrinkTea();
                // After tea the AI decides again two seconds later. Invoke finds the method by its
                // name string, so renaming MakeChoice breaks this call.
                Invoke("MakeChoice", 2);
                break;

            default:
                Gentelman.OnPassed(true);
                break;
        }
    }

    private AIStrategy ChooseStrategy()
    {
        return Strategies[GameSettings.Instance.DefaultAIStrategy];
    }

    private AIStrategy ChooseRandomStrategy()
    {
        return RandomStrategies[UnityEngine.Random.Range(0, RandomStrategies.Count)];
    }

    public void DrinkTea()
    {
        Gentelman.OnDrinkTea();
    }

    public void SetRandomStrategy()
    {
        ChosenStrategy = ChooseRandomStrategy();
    }

    public void SetStrategy(string strategyName)
    {
        ChosenStrategy = Strategies[strategyName];
    }

    /// <summary>
    /// An unknown name throws KeyNotFoundException partway through, leaving the pool partly
    /// rebuilt. An empty list leaves the pool empty for later random picks.
    /// </summary>
    public void SetRandomStrategies(List<string> strategies)
    {
        RandomStrategies.Clear();
        foreach (string strat in strategies)
        {
            RandomStrategies.Add(Strategies[strat]);
        }
    }

    public class AIChoice
    {
        public enum Choice { CLOUD, HAND, PASS, TEA }
        public Choice Chosen;
        public int Index;

        /// <summary>
        /// Index -1 marks choices that point at no slot, such as PASS and TEA.
        /// </summary>
        public AIChoice(Choice chosen, int index = -1)
        {
            this.Chosen = chosen;
            this.Index = index;
        }
    }
}
