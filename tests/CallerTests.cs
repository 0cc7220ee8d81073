/*
 * Checks two components that run outside the frame loop: SceneLoom, which carries actions queued
 * on other threads over to the main thread, and MemoryManager, which keeps a single instance and
 * answers a memory warning message.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

/// <summary>
/// SceneLoom and MemoryManager, which their callers' code and the phone's native side run.
/// </summary>
public class CallerTests : GameTest
{
    [Fact]
    public async Task SceneLoom_runs_actions_from_other_threads_on_the_main_thread_in_the_next_update_and_drops_them_without_a_loom() {
        int ranOn = -1;
        // The action is queued from a thread-pool thread, and the await returns before any frame
        // runs, so it has not run yet.
        await Task.Run(() => SceneLoom.Loom.QueueOnMainThread(() => ranOn = Environment.CurrentManagedThreadId));
        Assert.Equal(-1, ranOn);
        int main = Environment.CurrentManagedThreadId;
        Run("wait 0.02");
        Assert.Equal(main, ranOn);

        // An action queued while no SceneLoom exists must not run later, even after a new one is
        // created.
        UnityEngine.Object.Destroy(Find("SceneLoom"));
        Run("wait 0.02");
        bool ran = false;
        await Task.Run(() => SceneLoom.Loom.QueueOnMainThread(() => ran = true));
        new GameObject("SceneLoom").AddComponent<SceneLoom>();
        Run("wait 0.1");
        Assert.False(ran);
    }

    [Fact]
    public void MemoryManager_keeps_one_instance_and_answers_a_low_memory_warning() {
        var second = new GameObject("another").AddComponent<MemoryManager>();
        Run("wait 0.02");
        // Compared with == because a destroyed Unity object only equals null through Unity's
        // overloaded operator.
        Assert.True(second == null);
        Assert.NotNull(Find("MemoryManager").GetComponent<MemoryManager>());
        var old = Console.Error;
        var errors = new StringWriter();
        Console.SetError(errors);
        try {
            Run("send MemoryManager ReceivedMemoryWarning low");
        } finally {
            Console.SetError(old);
        }
        Assert.Contains("RECEIVED LOW MEMORY WARNING", errors.ToString());
    }
}
