using System.Linq;
using UnityEngine;
using Xunit;

public class Jobs
{
	[Fact]
	public void Swapping_matchers_to_meet_the_wave_scores_a_set ()
	{
		var g = new Game ();
		g.Start_Round ();
		int before = Game_Manager.score;
		g.Match ();
		g.Do ("wait 2");
		Assert.Equal (before + Game_Manager.diff_score * Game_Manager.element_score, Game_Manager.score);
	}
}
