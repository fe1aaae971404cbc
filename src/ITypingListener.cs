/// <summary>
/// Typing-finished callback, a bonus-turn query, and a setter for a bonus-turn callback.
/// </summary>
public interface ITypingListener
{
    void OnTypingFinished();
    bool IsCurrentPlayerBonusTurn();
    void SetOnTypingFinishedBonusTurn(System.Action method);
}
