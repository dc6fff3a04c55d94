/*
 * Plays pooled effects for a set number of seconds. Play takes an instance from CacheCenter and
 * records it with its time left, and PlayAsChild or PlayAtPos then places it. Update must be
 * called with each frame's delta: it counts that time down and hands expired effects back through
 * CacheCenter.RecycleRes. Release hands back every effect that is still playing at once.
 */
using System.Collections.Generic;
using UnityEngine;

namespace buffet
{
    /// <summary>
    /// Plays effects taken from CacheCenter and recycles each one after its seconds, counted by
    /// Update.
    /// </summary>
    public class FxManager
    {
        private static FxManager _inst;

        public static FxManager Instance()
        {
            if (_inst == null)
            {
                // Created on first use and shared by every caller.
                _inst = new FxManager();
            }
            return _inst;
        }

        private class Fx
        {
            public GameObject res;
            public float left;
        }

        private List<Fx> _playing = new List<Fx>();

        public void PlayAsChild(string path, Transform parent, Vector3 localPos, Quaternion rot, float seconds)
        {
            var res = Play(path, seconds);
            if (res == null)
                return;
            // Passing false keeps the local values, and the local position and rotation are then
            // set under the new parent.
            res.transform.SetParent(parent, false);
            res.transform.localPosition = localPos;
            res.transform.localRotation = rot;
        }

        public void PlayAtPos(string path, Vector3 pos, Quaternion rot, float seconds)
        {
            var res = Play(path, seconds);
            if (res == null)
                return;
            res.transform.position = pos;
            res.transform.rotation = rot;
        }

        public void Update(float dt)
        {
            // Walking backwards lets RemoveAt drop an entry without skipping the one after it.
            for (int i = _playing.Count - 1; i >= 0; i--)
            {
                var fx = _playing[i];
                fx.left -= dt;
                // With 1 second and a dt of 0.4, the time left goes 0.6, then 0.2, then -0.2, so
                // the effect is recycled on the third Update; a time of 0 or less is recycled on
                // the next Update.
                if (fx.left > 0)
                    continue;
                _playing.RemoveAt(i);
                // An effect destroyed with its parent is not recycled.
                if (fx.res != null)
                {
                    CacheCenter.Instance().RecycleRes(fx.res);
                }
            }
        }

        public void Release()
        {
            foreach (var fx in _playing)
            {
                if (fx.res != null)
                {
                    CacheCenter.Instance().RecycleRes(fx.res);
                }
            }
            _playing.Clear();
        }

        private GameObject Play(string path, float seconds)
        {
            var res = CacheCenter.Instance().GetRes(path);
            // A missing resource is not tracked, and both callers return before placing it.
            if (res != null)
            {
                var fx = new Fx();
                fx.res = res;
                fx.left = seconds;
                _playing.Add(fx);
            }
            return res;
        }
    }
}
