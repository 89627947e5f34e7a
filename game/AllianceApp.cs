/*
 * One entry a server answer carries (see its packet); nothing reads its fields yet.
 */
public class AllianceApp
{
}
