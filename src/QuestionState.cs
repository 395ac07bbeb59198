/// <summary>
/// Answer states: Idle 0 until answered Yes or No.
/// </summary>
public enum QuestionState
{
    Idle,
    Yes,
    No
}
