/*
 * A common window made through CommonApi.CreateCommonWindow: its builder (ICommonWindowBuilder)
 * makes and fills the window, the director hands it out.
 */
public interface ICommonWindow
{
}

public interface ICommonWindowBuilder
{
	ICommonWindow Build();
}
