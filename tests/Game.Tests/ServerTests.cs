using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class ServerTests
{
    readonly ITestOutputHelper o;
    public ServerTests(ITestOutputHelper o) { this.o = o; }

    [Fact]
    public void Explore()
    {
        TestGame.Start(true);
        TestGame.Do("click Canvas_Main_New/Panel_Main/Button_Mail");
        TestGame.Wait(0.5f);
        o.WriteLine(TestGame.Show("Canvas_Main_New/Panel_Email"));
        o.WriteLine(TestGame.Do("click Canvas_Main_New/Panel_Email/uilistEmial/content/UIEmailItem(Clone)"));
        TestGame.Wait(0.5f);
        o.WriteLine(TestGame.Show("Canvas_Main_New/Panel_Email"));
        o.WriteLine(TestGame.Do("click Canvas_Main_New/Panel_Email/emailContent/buttonReceive"));
        TestGame.Wait(0.5f);
        o.WriteLine(TestGame.Show("Canvas_Main_New/Panel_Email"));
        o.WriteLine(TestGame.Show("Canvas_Tips"));
        var p = GameObject.Find("Canvas_Main_New/Panel_Email").GetComponent<UIPanelEmail>();
        var l = p.uilistEmial; o.WriteLine(l.name + " " + l.gameObject.activeSelf + " " + (l.transform.parent == null ? "noparent" : l.transform.parent.name) + " " + (l == null));
        o.WriteLine(string.Join("\n", Engine.Log));
    }
}
