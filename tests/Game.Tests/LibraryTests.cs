/*
 * Each test builds its component through Placed, then calls public methods directly and checks the
 * returned rects and sizes or the material's texture.
 */
using UnityEngine;
using Xunit;

// The library parts that no scene carries: the atlas reader and the two-picture button.
public class LibraryTests
{
	// A component whose fields are set before it wakes, as when Unity loads it with its scene.
	static T Placed<T>(System.Action<T> setFields) where T : MonoBehaviour, new()
	{
		GameObject g = new GameObject(typeof(T).Name);
		g.SetActive(false);
		// A Renderer is added for components that draw through the object's renderer; the
		// ButtonState test reads its sharedMaterial.
		g.AddComponent<Renderer>();
		T component = g.AddComponent<T>();
		setFields(component);
		g.SetActive(true);
		return component;
	}

	[Fact]
	public void BackWorkReadsItsAtlasesOnceAndAnswersFramesAndSizes()
	{
		using (Session s = new Session())
		{
			// The atlas has one frame, hammer.png at x 2, y 4, 30 by 20, in a 256 by 128 sheet. A
			// frame or atlas that is not found answers a zero rect or a zero vector.
			s.WriteResource("TestAtlas.json", "{\"frames\": [{\"filename\": \"hammer.png\", \"frame\": {\"x\": 2, \"y\": 4, \"w\": 30, \"h\": 20}}],\n \"meta\": {\"size\": {\"w\": 256, \"h\": 128}}}");
			BackWork atlas = Placed<BackWork>(b => b.atlasJSONs = new string[] { "TestAtlas" });

			Assert.Equal(new Rect(2, 4, 30, 20), atlas.GetRectFor("hammer.png", "TestAtlas"));
			Assert.Equal(new Vector2(256, 128), atlas.GetMetaDataFor("TestAtlas"));
			Assert.Equal(new Rect(0, 0, 0, 0), atlas.GetRectFor("missing.png", "TestAtlas"));
			Assert.Equal(Vector2.zero, atlas.GetMetaDataFor("OtherAtlas"));

			// Reparsing with a list that names OtherAtlas, for which no resource was written,
			// still answers zero.
			atlas.atlasJSONs = new string[] { "OtherAtlas" };
			atlas.ParseAtlasJSONs();
			Assert.Equal(Vector2.zero, atlas.GetMetaDataFor("OtherAtlas"));
		}
	}

	[Fact]
	public void ButtonStateShowsThePressedPictureWhileHeldAndAToggleItsState()
	{
		Texture2D up = new Texture2D { name = "up" };
		Texture2D down = new Texture2D { name = "down" };
		ButtonState button = Placed<ButtonState>(b => { b.m_texture1 = up; b.m_texture2 = down; });
		// The material is taken once, and the later checks read that same material's texture as
		// the button changes it.
		Material material = button.renderer.sharedMaterial;
		Assert.Same(up, material.mainTexture);
		button.TouchDown();
		Assert.Same(down, material.mainTexture);
		Assert.True(button.m_bPressed);
		button.TouchUp();
		Assert.Same(up, material.mainTexture);

		ButtonState toggle = Placed<ButtonState>(b => { b.m_texture1 = up; b.m_texture2 = down; b.m_isToggle = true; });
		// State 2 shows the pressed picture, and a tap on a toggle keeps it; SetState(1) brings
		// the first picture back.
		toggle.SetState(2);
		toggle.TouchDown();
		toggle.TouchUp();
		Assert.Same(down, toggle.renderer.sharedMaterial.mainTexture);
		toggle.SetState(1);
		Assert.Same(up, toggle.renderer.sharedMaterial.mainTexture);
	}
}
