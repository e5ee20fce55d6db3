using UnityEngine;
using Xunit;

// Mission play: the entities, the HUD and the game's rules, driven through the first commit's code.
public partial class MissionTests
{
	[Fact]
	public void AWirePositionDecodesOntoTheGround()
	{
		// 65536 steps span 1000 world units; the wire's y is the world's z, and there is no height.
		Vector3 position = NetworkStreamUtils.DecodeWorldPosition(16384, -8192);

		Assert.Equal(new Vector3(250f, 0f, -125f), position);
	}
}
