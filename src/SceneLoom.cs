/*
 * Lets any thread queue actions that then run on the main thread during this component's Update.
 * While no SceneLoom exists, Loom returns a null object that silently drops queued actions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class SceneLoom : MonoBehaviour {

    private static LoomDispatcher _loom = null;

    // nullpattern
    private static NullLoom _nullLoom = new NullLoom();
    public static ILoom Loom {

        get {
            if (_loom != null) return _loom;
            return _nullLoom;
        }
    }

    private void Awake() {

        // Each Awake replaces the dispatcher, which drops any actions still queued in the old one.
        // Any OnDestroy clears the dispatcher, even if another instance made it.
        _loom = new LoomDispatcher();

    }

    private void OnDestroy() {

        _loom = null;
    }

    private void Update() {

        if (Application.isPlaying && _loom != null) {

            _loom.Update();
        }

    }

    public interface ILoom {

        void QueueOnMainThread(Action action);
    }

    private class NullLoom : ILoom {

        public NullLoom() { }

        public void QueueOnMainThread(Action action) { }

    }

    private class LoomDispatcher : ILoom {

        private readonly List<Action> actions = new List<Action>();

        public void QueueOnMainThread(Action action) {
            lock (actions) {
                actions.Add(action);
            }
        }

        public void Update() {

            Action[] currentActions;

            lock (actions) {
                // Actions are copied and cleared under the lock and then run outside it. An action
                // that queues another action therefore sees that one run next frame, not this
                // frame.
                currentActions = actions.ToArray();
                actions.Clear();
            }

            foreach (var action in currentActions) {

                action();
            }
        }

    }
}
