/*
 * Table of skill tree nodes that also offers array search and enumeration over its rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>The nodes of the skill trees of all jobs (table file SkillTreeNodeList).</summary>
public class SkillTreeNodeList : DatTable<SkillTreeNodeElement>, IEnumerable<SkillTreeNodeElement>
{
	/// <summary>
	/// First matching node, or null when none matches (Array.Find).
	/// </summary>
	public SkillTreeNodeElement Find(Predicate<SkillTreeNodeElement> match) { return Array.Find(elements, match); }

	/// <summary>
	/// Every match, copied into a new list the caller may change.
	/// </summary>
	public List<SkillTreeNodeElement> FindAll(Predicate<SkillTreeNodeElement> match) { return new List<SkillTreeNodeElement>(Array.FindAll(elements, match)); }

	public IEnumerator<SkillTreeNodeElement> GetEnumerator() { return ((IEnumerable<SkillTreeNodeElement>)elements).GetEnumerator(); }

	IEnumerator IEnumerable.GetEnumerator() { return elements.GetEnumerator(); }
}
