/*
 * An auto guide step that takes a parameter from the step before it and hands it on.
 */
namespace Avabel.AutoGuide.ActionNode
{
    public interface IDeliverablesAction<T>
    {
        void SendParameter(T parameter);

        T GetParameter();
    }
}
