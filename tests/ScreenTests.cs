/*
 * Runs the logo scene the game starts on and the loading scene. It checks the title, sound and
 * mask fades, and which scene each one opens next.
 */
using UnityEngine;
using Xunit;

public class ScreenTests : Play
{
	[Fact]
	public void Logo_shows_the_title_with_its_sound_fades_out_and_in_then_opens_the_menu()
	{
		var mask = Named("mask").renderer.material;
		// At 0.5 s the mask is opaque and the title hidden; the title and its sound follow by 1.5
		// s.
		Do("wait 0.5");
		Assert.Equal((false, 1f), (Shown("title"), mask.color.a));
		Do("wait 1");
		Assert.True(Shown("title"));
		Assert.Contains("sound: logo", log);
		Do("wait 2.5");
		Assert.True(mask.color.a <= 0);
		Do("wait 2");
		Assert.True(mask.color.a >= 1);
		Do("wait 0.6");
		Assert.Contains("scene: mainbar", log);
	}

	[Fact]
	public void Loading_picks_a_bar_and_a_place_then_loads_the_named_level()
	{
		loading.levelname = "track_03";
		Load("loading");
		var bar = Named("bar");
		// The bar takes one of three materials and sits 2.5 above or below centre.
		Assert.Contains(bar.renderer.material.name, new[] { "loading_1", "loading_2", "loading_3" });
		Assert.Equal(2.5f, Mathf.Abs(bar.transform.localPosition.y));
		Do("wait 1.1");
		Assert.Contains("scene: track_03", log);
	}
}
