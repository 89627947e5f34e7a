/*
 * Makes a common window through its builder (the builder pattern the other directors of the
 * project use): the builder makes the window and hands it out.
 */
public class CommonWindowDirector
{
    public ICommonWindow Create(ICommonWindowBuilder builder)
    {
        return builder.Build();
    }
}
