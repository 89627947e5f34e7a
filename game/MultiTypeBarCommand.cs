/*
 * Button command that runs the assigned IBarCommand on the BarBase of its own GameObject, and does
 * nothing while no command is set.
 */
using UnityEngine;

public class MultiTypeBarCommand : ButtonCommandComponent
{
	private IBarCommand m_command;

	public IBarCommand command
	{
		set { m_command = value; }
	}

	public override void Execute()
	{
		if(m_command != null)
		{
			m_command.Execute(gameObject.GetComponent<BarBase>());
		}
	}
}
