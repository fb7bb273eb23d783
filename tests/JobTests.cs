using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests {
	public JobTests () { Host.Reset(); }

	[Fact]
	public void J12_BoundsCalculatorMeasuresTheBlockByItsRenderers () {
		GameObject block = new GameObject("groundBlock");
		BoundsCalculator bounds = block.AddComponent<BoundsCalculator>();
		foreach (float x in new[] { -2.5f, 2.5f }) {
			GameObject part = new GameObject("part");
			part.transform.parent = block.transform;
			part.transform.localPosition = new Vector3(x, 0, 0);
			part.AddComponent<Renderer>().size = new Vector3(5, 1, 0);
		}
		Host.Frame();
		Assert.Equal(10, bounds.calculatedWidth);
	}
}
