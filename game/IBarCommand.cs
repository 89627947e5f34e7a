/*
 * What a list row does when it is picked: BarListManager runs it with the clicked bar.
 */
public interface IBarCommand
{
	void Execute(BarBase bar);
}
