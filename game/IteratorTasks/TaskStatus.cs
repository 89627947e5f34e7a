/*
 * Task lifecycle states, numbered implicitly from Created (0) to Faulted (4).
 */
namespace IteratorTasks
{
    public enum TaskStatus
    {
        Created,
        Running,
        RanToCompletion,
        Canceled,
        Faulted,
    }
}
