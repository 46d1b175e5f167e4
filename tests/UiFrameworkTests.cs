using System;
using UnityEngine;
using Xunit;

public class UiFrameworkTests
{
    class Window : BaseMediator
    {
    }

    // A window of the panel table, opened with its panel given as a plain UIPanel object rather
    // than loaded from a file (it has no name yet when Open runs, so nothing is loaded).
    static Window OpenWindow(string name)
    {
        Window window = new Window();
        window.Open();
        window.PanelName = name;
        SingletonObject<UIManager>.GetInst().AddMediator(window);
        GameObject template = new GameObject(name);
        template.AddComponent<UIPanel>();
        window.LoadPanelComplete(name, template);
        return window;
    }

    [Fact]
    public void AFullScreenWindowClosesTheOtherFullScreenWindowAndLeavesPopUpsOpen()
    {
        string id = Guid.NewGuid().ToString("N").Substring(0, 8);
        string fullA = "panel_test_full_a_" + id;
        string fullB = "panel_test_full_b_" + id;
        string popup = "panel_test_popup_" + id;
        // id, name, camera rig (0: none), anchor (8: Center), fixed, depth, pop-up, full screen,
        // common background, its attribute, collider (1: none)
        SingletonObject<CStaticDownload<CPanelLoader>>.GetInst().LoadCompleted(
            "9001\t" + fullA + "\t0\t8\t0\t0\t0\t1\t0\t0\t1\n" +
            "9002\t" + fullB + "\t0\t8\t0\t0\t0\t1\t0\t0\t1\n" +
            "9003\t" + popup + "\t0\t8\t0\t0\t1\t0\t0\t0\t1\n");
        SingletonObject<WindowLayoutManager>.GetInst().Init();

        Window a = OpenWindow(fullA);
        Window pop = OpenWindow(popup);
        Assert.True(a.IsOpen);
        Assert.True(pop.IsOpen);

        Window b = OpenWindow(fullB);

        Assert.False(a.IsOpen);
        Assert.True(b.IsOpen);
        Assert.True(pop.IsOpen);
    }

    [Fact]
    public void AnAnchorKeepsItsObjectAtItsPointOfTheScreen()
    {
        GameObject cameraObj = new GameObject("UICamera");
        try
        {
            Camera camera = cameraObj.AddComponent<Camera>();
            camera.orthographic = true;
            camera.orthographicSize = 1f;
            GameObject topRight = Anchor(cameraObj, MyUIAnchor.Anchor.TopRight);
            GameObject left = Anchor(cameraObj, MyUIAnchor.Anchor.Left);
            GameObject center = Anchor(cameraObj, MyUIAnchor.Anchor.Center);

            EngineHost.Frame();

            // The camera sees 2 * orthographicSize high and as wide as the screen's aspect.
            double aspect = (double)Screen.width / Screen.height;
            Assert.Equal(aspect, topRight.transform.localPosition.x, 3);
            Assert.Equal(1.0, topRight.transform.localPosition.y, 3);
            Assert.Equal(-aspect, left.transform.localPosition.x, 3);
            Assert.Equal(0.0, left.transform.localPosition.y, 3);
            Assert.Equal(0.0, center.transform.localPosition.x, 3);
            Assert.Equal(0.0, center.transform.localPosition.y, 3);
            // The panel table's anchor column names Center with 8.
            Assert.Equal("Center", ((MyUIAnchor.Anchor)8).ToString());
        }
        finally
        {
            UnityEngine.Object.DestroyImmediate(cameraObj);
        }
    }

    static GameObject Anchor(GameObject cameraObj, MyUIAnchor.Anchor side)
    {
        GameObject anchor = new GameObject(side.ToString());
        anchor.transform.parent = cameraObj.transform;
        anchor.AddComponent<MyUIAnchor>().anchor = side;
        return anchor;
    }
}
