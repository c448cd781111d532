using UnityEngine;
using Xunit;
using Xunit.Abstractions;
public class ScratchTmp
{
    readonly ITestOutputHelper o;
    public ScratchTmp(ITestOutputHelper o) { this.o = o; }
    [Fact]
    public void S()
    {
        const string M = "Canvas_Main_New/Panel_Main/";
        TestGame.Start(true);
        var s = TestGame.Server.State;
        for (int i = 0; i < 24; i++) { var u = s.UserByDevice("o" + i); u.Passed[0] = new System.Collections.Generic.HashSet<int>{1}; }
        TestGame.Do("click " + M + "Button_Rank"); TestGame.Wait(0.3f);
        TestGame.Do("click Canvas_Main_New/Panel_Rank/btn_bottom_mineRank"); TestGame.Wait(0.3f);
        o.WriteLine(TestGame.Show("Canvas_Main_New/Panel_Rank"));
    }
}
