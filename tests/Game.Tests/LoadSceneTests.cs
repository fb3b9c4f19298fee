/*
 * Checks that LoadLevelByName, on a freshly reset Host with three hand-registered scenes, passes
 * through Empty on its way to the named scene at the timed points.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class LoadSceneTests
{
    [Fact]
    public void LoadLevelByNameGoesThroughEmptyToTheNamedScene()
    {
        Host.Reset(Path.Combine(Path.GetTempPath(), "game-tests", Path.GetRandomFileName()));
        Host.RegisterScene("Boot", () =>
        {
            GameObject root = new GameObject("Root");
            root.AddComponent<LoadScene>();
            // Kept across loads so that LoadScene.Instance is still set once MainScene is up, as
            // the last assert checks.
            Object.DontDestroyOnLoad(root);
        });
        Host.RegisterScene("Empty", () => { });
        Host.RegisterScene("MainScene", () => { new GameObject("Main"); });
        Host.LoadFirstScene();

        LoadScene.Instance.LoadLevelByName("MainScene");
        Host.Run(0.5f);
        Assert.Equal("Boot", Application.loadedLevelName);
        Host.Run(1f);
        Assert.Equal("Empty", Application.loadedLevelName);
        Host.Run(1.1f);
        Assert.Equal("MainScene", Application.loadedLevelName);
        Assert.NotNull(GameObject.Find("Main"));
        Assert.NotNull(LoadScene.Instance);
    }
}
