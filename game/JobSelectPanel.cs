/*
 * The job list of the job change screen: one button per job (SetJobList), the chosen one marked
 * (SetSelect). A click on a job raises onSelectJob with it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class JobSelectPanel : UiPanelControl
{
	/// <summary>
	/// A concrete subclass is needed for Unity to serialize and show a UnityEvent with a JobElement
	/// argument.
	/// </summary>
	[Serializable]
	public class SelectJobEvent : UnityEvent<JobElement>
	{
	}

	[SerializeField]
	UIGrid m_Grid;

	readonly SelectJobEvent m_OnSelectJob = new SelectJobEvent();
	/// <summary>
	/// Maps each generated button to its job; OnChildClick looks clicks up here, and SetSelect
	/// recolours every key.
	/// </summary>
	readonly Dictionary<GameObject, JobElement> m_Buttons = new Dictionary<GameObject, JobElement>();

	public SelectJobEvent onSelectJob { get { return m_OnSelectJob; } }
	public JobElement selectedJob { get; private set; }

	public void SetJobList(JobElement[] jobs)
	{
		// Old buttons are destroyed and the map is cleared first, so a second SetJobList call
		// replaces the list instead of adding to it.
		foreach (GameObject button in m_Buttons.Keys)
		{
			Destroy(button);
		}
		m_Buttons.Clear();
		foreach (JobElement job in jobs)
		{
			// Each button is a bare GameObject named "Job" plus the id; the label shows the name
			// and the BoxCollider gives it an area that can be hit.
			GameObject button = new GameObject("Job" + job.id);
			button.transform.parent = m_Grid.transform;
			button.transform.localScale = Vector3.one;
			button.AddComponent<UILabel>().text = job.name;
			button.AddComponent<BoxCollider>();
			// Wired up the same way as the buttons of the other panels, so its clicks reach
			// OnChildClick, which finds the job in m_Buttons.
			AddRedirectComponentToChild(button);
			m_Buttons.Add(button, job);
		}
		// Asks the grid to lay out the new children.
		m_Grid.repositionNow = true;
	}

	public void SetSelect(JobElement job)
	{
		selectedJob = job;
		foreach (KeyValuePair<GameObject, JobElement> pair in m_Buttons)
		{
			// Compares references: only the element passed in turns yellow, and a null or unknown
			// job leaves every label white.
			pair.Key.GetComponent<UILabel>().color = pair.Value == job ? Color.yellow : Color.white;
		}
	}

	public List<GameObject> GetFocusObjects()
	{
		// A new list is returned each time, so callers can change it without touching the map.
		return new List<GameObject>(m_Buttons.Keys);
	}

	public override void OnChildClick(GameObject component)
	{
		JobElement job;
		// Clicks on objects that are not in the map are ignored.
		if (m_Buttons.TryGetValue(component, out job))
		{
			m_OnSelectJob.Invoke(job);
		}
	}
}
