// Stand-in for the Unity engine's player loop and Time: one call runs one frame; a queue runs work on
// the main thread; Reset clears the whole engine between tests.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
    }

    public static class Frame
    {
        static readonly ConcurrentQueue<Action> s_Queue = new ConcurrentQueue<Action>();
        static readonly List<Object> s_Doomed = new List<Object>();
        static float s_FixedTime;

        public static event Action<float> Tick;
        public static event Action Resetting;

        public static void RunOnMainThread(Action a) => s_Queue.Enqueue(a);

        public static void Step(float dt)
        {
            for (int n = s_Queue.Count; n > 0 && s_Queue.TryDequeue(out Action a); n--)
            {
                Guard(a);
            }
            Input.NextFrame();
            Time.deltaTime = dt;
            Time.time += dt;
            Time.frameCount++;
            SceneManagement.SceneManager.LoadPending();
            Lifecycle.StartAll();
            Lifecycle.Broadcast("Update");
            Coroutine.ResumeAll(false);
            foreach (Action<float> handler in Tick?.GetInvocationList() ?? new Delegate[0])
            {
                Guard(() => handler(dt));
            }
            Lifecycle.Broadcast("LateUpdate");
            // FixedUpdate runs here after LateUpdate, with leftover time carried into the next
            // Step, while Unity runs its fixed steps before Update; for example dt 0.05 with a
            // 0.02 step gives two FixedUpdate calls and carries 0.01.
            for (s_FixedTime += dt; s_FixedTime >= Time.fixedDeltaTime; s_FixedTime -= Time.fixedDeltaTime)
            {
                Time.deltaTime = Time.fixedDeltaTime;
                Lifecycle.Broadcast("FixedUpdate");
                Time.deltaTime = dt;
            }
            Coroutine.ResumeAll(true);
            foreach (Object obj in s_Doomed.ToArray())
            {
                s_Doomed.Remove(obj);
                Lifecycle.DestroyNow(obj);
            }
        }

        internal static void DestroyLater(Object obj) => s_Doomed.Add(obj);

        public static void Reset()
        {
            foreach (GameObject go in Lifecycle.s_Objects.ToArray())
            {
                if (go.m_Transform.m_Parent == null)
                {
                    Lifecycle.DestroyNow(go);
                }
            }
            Lifecycle.s_Objects.Clear();
            Lifecycle.s_Behaviours.Clear();
            Coroutine.Running.Clear();
            s_Doomed.Clear();
            while (s_Queue.TryDequeue(out _)) { }
            SceneManagement.SceneManager.Reset();
            Views.Reset();
            Input.Reset();
            Time.deltaTime = 0;
            Time.time = 0;
            Time.frameCount = 0;
            s_FixedTime = 0;
            Application.quitRequested = false;
            Resetting?.Invoke();
        }

        internal static void Guard(Action a)
        {
            try
            {
                a();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
