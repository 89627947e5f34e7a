/// <summary>
/// Three reward icon kinds of the 201509 event: Reward1, Reward2, Reward3.
/// </summary>
public enum Ev201509IconType
{
    Reward1,
    Reward2,
    Reward3
}
