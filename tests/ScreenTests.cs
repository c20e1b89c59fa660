// Opens and closes two windows through NGUIWidget: depths, the shield, the window stack, the analytics events.
using System.Linq;
using UnityEngine;
using Xunit;

public class ScreenTests
{
	// A window as a scene holds it: root (named like the screen) > "widget" panel > a sprite and a button.
	static T Window<T>(string name, out UISprite bg, out GameObject button) where T : NGUIWidget
	{
		GameObject root = new GameObject(name);
		root.SetActive(false);
		T w = root.AddComponent<T>();
		w.widget = new GameObject("widget");
		w.widget.transform.parent = root.transform;
		w.widget.AddComponent<UIPanel>();
		bg = new GameObject("bg").AddComponent<UISprite>();
		bg.transform.parent = w.widget.transform;
		bg.depth = 1;
		button = new GameObject("button");
		button.transform.parent = w.widget.transform;
		button.AddComponent<BoxCollider>();
		w.widget.SetActive(false);
		return w;
	}

	[Fact]
	public void TwoWindowsOpenAndClose()
	{
		Host.errors.Clear();
		AndroidDevice.events.Clear();
		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		NGUIController ui = new GameObject("UI Root").AddComponent<NGUIController>();
		NGUIController.instance = ui;
		new GameObject("KPlatform").AddComponent<KPlatform>();
		ShieldWidget shield = Window<ShieldWidget>("ShieldWidget", out _, out _);
		shield.gameObject.SetActive(true);

		InfoWidget info = Window<InfoWidget>("InfoWidget", out UISprite infoBg, out GameObject infoButton);
		info.helpDesc = new GameObject("desc").AddComponent<UILabel>();
		info.helpDesc.transform.parent = info.widget.transform;
		info.gameObject.SetActive(true);
		int clicks = 0;
		UIEventListener.Get(infoButton).onClick = go => clicks++;

		OTTEggsOpenWidget eggs = Window<OTTEggsOpenWidget>("OTTEggsOpenWidget", out UISprite eggsBg, out _);
		eggs.itemArr = new[] { new GameObject("slot") };
		eggs.fxParent = eggs.widget.transform;
		eggs.gameObject.SetActive(true);
		KItemUltraEgg egg = new GameObject("egg").AddComponent<KItemUltraEgg>();
		egg.openFxPrefab = Host.Prefab("openFx");
		// A model kept just in front of the eggs window's panel.
		GameObject model = new GameObject("model");
		model.transform.parent = eggs.widget.transform;
		model.AddComponent<MeshRenderer>().sharedMaterial = new Material();
		NGUIUtils.RefreshRQByWidget(eggsBg, RenderQueueModifier.RenderType.FRONT, model);
		Host.Step(0.02f);

		// First window: the shield goes under it, depth 10, render queue 1900 + 100.
		InfoWidget.instance.Open("hello");
		Assert.True(shield.widget.activeSelf);
		Assert.Equal(new object[] { shield, info }, ui.widgetList.ToArray());
		Assert.Equal(10, ui.currDepth);
		Assert.Equal(11, infoBg.depth);
		Assert.Equal(2000, info.widget.GetComponent<UIPanel>().startingRenderQueue);
		Assert.Equal("hello", info.helpDesc.text);

		// Second window on top: the one below no longer takes clicks.
		OTTEggsOpenWidget.instance.Open(egg);
		Host.Step(0.02f);
		Assert.Equal(new object[] { shield, info, eggs }, ui.widgetList.ToArray());
		Assert.Equal(20, ui.currDepth);
		Assert.Equal(21, eggsBg.depth);
		Assert.Equal(2101, model.GetComponent<Renderer>().sharedMaterial.renderQueue);
		Assert.False(eggs.itemArr[0].activeSelf);
		Assert.NotNull(eggs.widget.transform.Find("openFx"));
		Assert.False(UICamera.Click(infoButton));

		eggs.Close();
		Assert.False(eggs.widget.activeSelf);
		Assert.Equal(1, eggsBg.depth);
		Assert.Equal(10, ui.currDepth);
		// Closing it again (a second tap) changes nothing: the shield stays under the window still open.
		eggs.Close();
		Assert.Equal(10, ui.currDepth);
		Assert.True(shield.widget.activeSelf);
		Assert.Equal(new object[] { shield, info }, ui.widgetList.ToArray());
		Assert.True(UICamera.Click(infoButton));
		Assert.Equal(1, clicks);

		// The last window closes (sliding out) and takes the shield with it.
		info.Close();
		Host.Run(30, 0.02f);
		Assert.False(info.widget.activeSelf);
		Assert.Equal(1, infoBg.depth);
		Assert.Equal(0, ui.currDepth);
		Assert.Empty(ui.widgetList);
		Assert.False(shield.widget.activeSelf);
		Assert.Equal(new[] { "ChangeUI:InfoWidget:open", "ChangeUI:OTTEggsOpenWidget:open", "ChangeUI:OTTEggsOpenWidget:close", "ChangeUI:OTTEggsOpenWidget:close", "ChangeUI:InfoWidget:close" },
			AndroidDevice.events.Where(e => e.StartsWith("ChangeUI:")));
		Assert.Empty(Host.errors);
	}
}
