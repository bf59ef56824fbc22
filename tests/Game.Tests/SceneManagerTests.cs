/*
 * Pushes, replaces and exits scenes on a bare SceneManager. The call log in RecordingScene shows
 * which lifecycle calls each scene receives.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class SceneManagerTests
{
    /// <summary>
    /// Logs each lifecycle call by name. IsInitialized turns true on the first Initialize.
    /// </summary>
    private class RecordingScene : Scene
    {
        public readonly List<string> Calls = new List<string>();
        private bool m_initialized;

        public override bool IsInitialized { get { return m_initialized; } }
        public override void Initialize() { m_initialized = true; Calls.Add("Initialize"); }
        public override void OnDeactivate() { Calls.Add("OnDeactivate"); }
        public override void OnReactivate() { Calls.Add("OnReactivate"); }
        public override void OnExit() { Calls.Add("OnExit"); }
        public override void Dispose() { Calls.Add("Dispose"); }
    }

    [Fact]
    public void ChildKeepsItsParentReplaceTakesThePlaceAndExitReturns()
    {
        using (Harness harness = new Harness(boot: false))
        {
            SceneManager manager = new GameObject("SceneManager").AddComponent<SceneManager>();
            RecordingScene root = new RecordingScene();
            RecordingScene child = new RecordingScene();
            RecordingScene replacement = new RecordingScene();

            // The first scene is initialized. Pushing a child links it to root and deactivates
            // root without exiting it.
            manager.SetCurrentSceneChild(root);
            manager.SetCurrentSceneChild(child);
            Assert.Same(root, child.Parent);
            Assert.Equal(new[] { "Initialize", "OnDeactivate" }, root.Calls);

            // Replacing exits and disposes the child and hands its parent to the replacement.
            // Replacing with the scene that is already current changes nothing.
            manager.ReplaceCurrentScene(replacement);
            Assert.Same(root, replacement.Parent);
            Assert.Equal(new[] { "Initialize", "OnExit", "Dispose" }, child.Calls);
            manager.ReplaceCurrentScene(replacement);
            Assert.Equal(new[] { "Initialize" }, replacement.Calls);

            // Exiting disposes the replacement and reactivates root. Root has no parent, so a
            // further exit leaves it current.
            manager.NotifyExit();
            Assert.Same(root, manager.CurrentScene);
            Assert.Equal(new[] { "Initialize", "OnExit", "Dispose" }, replacement.Calls);
            Assert.Equal(new[] { "Initialize", "OnDeactivate", "OnReactivate" }, root.Calls);

            manager.NotifyExit();
            Assert.Same(root, manager.CurrentScene);
        }
    }
}
