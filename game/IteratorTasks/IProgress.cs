/*
 * A generic progress sink whose single Report call takes a value of type T.
 */
namespace IteratorTasks
{
    public interface IProgress<T>
    {
        void Report(T value);
    }
}
