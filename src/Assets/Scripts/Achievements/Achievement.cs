/*
 * Pairs an AchievementIndex with whether it is achieved; each starts unachieved.
 */
using System;

[Serializable]
public class Achievement
{
	public AchievementIndex index;
	public bool achieved;

	public Achievement(AchievementIndex i)
	{
		index = i;
	}
}
