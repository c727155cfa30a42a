// Issue 9: the net battle and the ranking, against the server stand-in.
using System.Reflection;
using UnityEngine;
using Xunit;
using static Harness;

public class NetTests
{
	[Theory]
	[InlineData(0, 762951, 0, 2000)]     // gap part 1000 + enemy part 1000
	[InlineData(100000, 400000, 0, 917)] // 393 + 524, each rounded down
	[InlineData(900, 600, 0, 1)]         // no gap part for a weaker enemy; the enemy part is at least 1
	[InlineData(0, 762951, 1, 0)]        // a loss gives nothing
	public void RankingPointsFromTheStrengthGap(int mine, int enemy, int winn, int rp)
	{
		var calc = typeof(BattleCtr).GetMethod("calcRPoint", BindingFlags.NonPublic | BindingFlags.Instance);
		Assert.Equal(rp, calc.Invoke(new GameObject().AddComponent<BattleCtr>(), new object[] { mine, enemy, winn }));
	}
}
