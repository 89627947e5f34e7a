/*
 * A step of the auto guide: it reports whether it is fulfilled.
 */
namespace Avabel.AutoGuide.ActionNode
{
    public interface IActionNode
    {
        bool IsFulfilled { get; }
    }
}
