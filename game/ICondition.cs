/*
 * A timed condition on a character (a status effect icon, sealed skills): it counts down with the
 * frame time, tells whether it still holds and whether it forbids acting, and how it was
 * triggered (condition_trigger_type).
 */
public interface ICondition
{
    int condition_trigger_type { get; }

    void UpdateCondition(float delta_time);

    bool IsAnyCondition();

    bool IsNotAction();

    void EndCondition();
}
