using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class ComponentTests : GameTest {
	readonly ITestOutputHelper o;
	public ComponentTests(ITestOutputHelper o) { this.o = o; }
	[Fact]
	public void Probe() {
		GameObject g = null;
		Level level = Play<Level>(11, l => { g = Go("dial", l); });
		Camera c = Camera.main;
		o.WriteLine(c.name + " " + c.transform.position + " " + c.transform.rotation.eulerAngles);
		o.WriteLine(g.transform.position + " " + c.WorldToScreenPoint(g.transform.position));
		Wait(2);
		o.WriteLine(c.name + " " + c.transform.position + " " + c.transform.rotation.eulerAngles);
		o.WriteLine(g.transform.position + " " + c.WorldToScreenPoint(g.transform.position));
		o.WriteLine(string.Join("\n", Host.errors));
	}
}
