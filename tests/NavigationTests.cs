/*
 * Drives the navigation manager in two ways: through the full menu scene with scripted input and
 * waited frames, and through bare managers built in code. The scene tests read results back from
 * the current window, the printed lines, the labels and PlayerPrefs. The built managers are
 * checked directly for back history, the blocking of dialogs, and which windows accept clicks.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class NavigationTests : UiTest
{
    /// <summary>
    /// Looks the manager up again on every access, so it still finds the live one after a scene
    /// reload.
    /// </summary>
    static NavigationManager Nav => Object.FindObjectOfType<NavigationManager>();

    static NavigationManager Build(NavigationType type, params string[] names)
    {
        GameObject go = new GameObject("Nav");
        // The object is kept inactive while the component is added, so type and elements are set
        // before the component's enable-time code runs when it is activated again.
        go.SetActive(false);
        NavigationManager nm = go.AddComponent<NavigationManager>();
        nm.type = type;
        // Each element gets its own object with a GraphicRaycaster, which Input reads to tell
        // whether that window takes clicks.
        nm.navigationElements = names.Select(n => new GameObject(n, typeof(GraphicRaycaster)).AddComponent<NavigationElement>()).ToArray();
        go.SetActive(true);
        return nm;
    }

    static bool Glow(string item) => Find<WorldItem>(item).glow.activeSelf;

    static bool Input(NavigationManager nm, string name) => nm.GetWindow(name).GetComponent<GraphicRaycaster>().enabled;

    [Fact]
    public void Job03_BackKeyStepsBackThenQuitDialogBlocksAndQuits()
    {
        Start();
        Run("wait 1");
        Open("OnSettingsClick");
        // Escape from Settings steps back one window, to the menu.
        Run("key Escape", "wait 1");
        Assert.Equal("CanvasMenu", Window());
        Assert.False(Active("CanvasSettings"));
        Run("click CanvasMenu GoBack");
        // The menu is the bottom of history, so its GoBack button does not run.
        Assert.True(Printed("no active button at or under CanvasMenu runs GoBack"));
        // Escape with nothing to go back to opens the quit dialog instead.
        Run("key Escape");
        Assert.Equal("CanvasQuit", Nav.GetCurrentDialog()?.name);
        // While the dialog is open, buttons on the window below refuse clicks.
        Run("click CanvasMenu OnSettingsClick");
        Assert.True(Printed("ButtonSettings takes no input now"));
        Run("click CanvasQuit GoBack", "wait 1", "click CanvasMenu OnAboutClick", "wait 1");
        Assert.False(Nav.IsDialogOpen());
        Assert.Equal("CanvasAbout", Window());
        Run("click CanvasAbout GoBack", "wait 1", "key Escape", "wait 1", "click CanvasQuit OnYesClick");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void NavigationManager_StackKeepsItsBottomAndWindowModeNoHistory()
    {
        // Window mode keeps no history, so after D then E there is nothing to go back to.
        NavigationManager nm = Build(NavigationType.Window, "D", "E");
        nm.Navigate("D");
        nm.Navigate("E");
        Assert.Equal("E", nm.GetCurrentWindow().name);
        Assert.False(nm.CanGoBack());
        nm = Build(NavigationType.Stack, "A", "B", "C");
        nm.Navigate("A");
        nm.Navigate("B");
        nm.Navigate("C");
        Assert.True(nm.CanGoBack());
        // With canGoBack off, GoBack does nothing and C stays current.
        nm.canGoBack = false;
        nm.GoBack();
        Assert.Equal("C", nm.GetCurrentWindow().name);
        nm.canGoBack = true;
        nm.GoBack();
        nm.GoBack();
        Assert.Equal("A", nm.GetCurrentWindow().name);
        Assert.False(nm.CanGoBack());
        // The bottom window is never popped, whether the back request comes from the element or
        // from the Escape key.
        nm.GetWindow("A").GoBack();
        Engine.PressKey(KeyCode.Escape);
        Engine.Frame();
        Assert.Equal("A", nm.GetCurrentWindow()?.name);
    }

    [Fact]
    public void NavigationManager_OneDialogAtATimeUntilItMayClose()
    {
        NavigationManager nm = Build(NavigationType.Stack, "A", "Q", "R");
        nm.Navigate("A");
        nm.ShowDialog("Q");
        // Only the first dialog opens. Later requests, including an unknown name, are ignored
        // while it is open.
        nm.ShowDialog("R");
        nm.ShowDialog("missing");
        Assert.Equal("Q", nm.GetCurrentDialog().name);
        // Every element except the open dialog loses raycaster input, including R, which was never
        // shown.
        Assert.Equal((false, true, false), (Input(nm, "A"), Input(nm, "Q"), Input(nm, "R")));
        nm.canCloseDialog = false;
        // GoBack on a window while a dialog is open goes to the dialog, and canCloseDialog decides
        // whether it closes.
        nm.GetWindow("A").GoBack();
        Assert.True(nm.IsDialogOpen());
        nm.canCloseDialog = true;
        nm.GetWindow("A").GoBack();
        Assert.False(nm.IsDialogOpen());
        // Closing the dialog gives input back to every element and leaves the window under it
        // current.
        Assert.True(Input(nm, "A") && Input(nm, "R"));
        Assert.Equal("A", nm.GetCurrentWindow().name);
    }

    [Fact]
    public void Job09_WorldMapSelectsSavesAndOpensTheLevel()
    {
        // Stored level 22 is zero-based, so the map opens on "Level 23" in world 2, whose first
        // item is level 21. The data saved under index 21 shows as Item02 with 2 crystals lit. The
        // total is 40 bonus plus those 2, giving 42, and the world shows 2 of its 60 possible
        // crystals (20 levels times 3).
        PlayerPrefs.SetInt(StorageManager.KeyLevel, 22);
        PlayerPrefs.SetInt(StorageManager.KeyBonusCrystals, 40);
        PlayerPrefs.SetString(StorageManager.KeyLevelData + 21, "{\"crystals\":2,\"time\":5}");
        Start();
        Run("wait 1");
        Open("OnActionClick");
        Run("click CanvasWorlds OnStartClick", "wait 3");
        Assert.Equal("World2", Scene());
        Assert.Equal("21", Find<TextMesh>("Label01").text);
        Assert.Equal(new[] { true, true, false }, Find<WorldItem>("Item02").crystals.Select(c => c.activeSelf));
        Assert.True(Glow("Item03"));
        Assert.Equal(("Level 23", "World 02", "2 / 60", "42"), (Label("LabelLevel"), Label("LabelWorld"), Label("LabelCrystals"), Label("LabelTotalCrystals")));
        Run("key RightArrow", "click CanvasWorld OnNextClick", "click CanvasWorld OnPrevClick", "click Item06", "wait 1");
        Assert.Equal("Level 26", Label("LabelLevel"));
        Assert.Equal(12f, GameObject.Find("Player").transform.position.x, 2);
        Assert.False(Glow("Item03"));
        Assert.True(Glow("Item06"));
        // Item20 is the last level of the world, so the Next button is hidden.
        Run("click Item20");
        Assert.False(On("ButtonNext"));
        Run("click CanvasWorld OnStartClick", "wait 1.1");
        Assert.Equal("Level40", Scene());
        // Starting from Item20 loads scene Level40 and saves its zero-based index, 39.
        Assert.Equal(39, Stored(StorageManager.KeyLevel));
    }

    [Fact]
    public void WorldMap_OtherWorldStartsAtFirstItemAndBackGoesToMenu()
    {
        PlayerPrefs.SetInt(StorageManager.KeyLevel, 22);
        Start();
        Run("wait 1");
        Open("OnActionClick");
        // Moving to the previous world starts at its first item, and LeftArrow cannot go below it.
        Run("click CanvasWorlds OnPrevClick", "click CanvasWorlds OnStartClick", "wait 3", "key LeftArrow");
        Assert.Equal(("World1", "Level 01"), (Scene(), Label("LabelLevel")));
        Assert.False(On("ButtonPrev"));
        Run("key Escape", "wait 1.1");
        Assert.Equal("Menu", Scene());
        // Loading the map directly and pressing a key must not log errors.
        Run("load World1", "key RightArrow", "wait 1");
        Assert.Empty(Engine.Errors);
    }
}
