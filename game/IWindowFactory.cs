/*
 * Makes a window by its type number; buttons that switch windows (ChangeWindowComponent) hold one.
 */
public interface IWindowFactory
{
	void CreateWindow(int window_type);
}
