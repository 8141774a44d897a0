using System;
using System.IO;
using Player;
using Xunit;
using Xunit.Abstractions;
public class TmpProfile2Debug
{
	readonly ITestOutputHelper o;
	public TmpProfile2Debug(ITestOutputHelper o) { this.o = o; }
	[Fact]
	public void Debug()
	{
		string d = "/tmp/p2d"; if (Directory.Exists(d)) Directory.Delete(d, true); Directory.CreateDirectory(d);
		File.Copy("/tmp/p2c/CloudBuilderSeed.json", d + "/CloudBuilderSeed.json");
		Host.Start(d);
		foreach (string line in File.ReadAllLines("/tmp/p2c/cmds"))
		{
			if (line.StartsWith("click /UnifiedUIRoot(Clone)/Camera/SocialPopUp/Container/ButtonValid")) break;
			Host.Execute(line);
		}
		var b = Host.Find("/UnifiedUIRoot(Clone)/Camera/SocialPopUp/Container/Content/Title").GetComponent<TELVOVIO.Engine.ModelBinding>();
		o.WriteLine("target " + b.target.target + " name " + b.target.name + " mv " + b.modelView + " model " + (b.modelView.model == null ? "null" : "set") + " value " + b.GetPropertyValue());
		o.WriteLine("bar " + Host.Find("/UnifiedUIRoot(Clone)/Camera/SocialPopUp/Container/Content/SocialProgressBar/Bar").GetComponent<UIProgressBar>().value);
		Assert.True(false);
	}
}
