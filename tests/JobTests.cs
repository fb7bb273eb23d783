using System.Linq;
using UnityEngine;
using Xunit;
using State = CharacterBehaviour.PlayerState;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test builds the example's scene and plays it through the example's commands.
public class JobTests {
	CharacterHandler ch;
	CharacterBehaviour hero;

	public JobTests () { Host.Reset(); }

	void Build () {
		ch = Program.BuildScene();
		hero = ch.ninja;
	}

	static void Do (string command) { Program.Command(command); }
	static void Step (int frames) { Do("step " + frames); }

	[Fact]
	public void J1_TheStartButtonStartsARun () {
		Build();
		Do("start");
		Assert.Equal(State.Running, hero.currentState);
		Assert.False(ch.startWindow.activeSelf);
		Assert.Equal(0.8f, GameObject.Find("SoundManager").GetComponent<AudioSource>().volume);
		Step(50);
		Assert.Equal("2m", ch.scoreTopRightLabel.text);
		Step(50);
		Assert.Equal("5m", ch.scoreTopRightLabel.text);
		Do("tap 700");
		Assert.Equal(State.Jumping, hero.currentState);
	}
}
