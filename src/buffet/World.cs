/*
 * Central container that owns entity managers and modules, each registered once under its exact
 * type. It hands out entity ids and fans per-frame updates out to every manager. Entities reach
 * modules and other entities through it, and events sent between entities are routed here by
 * target id. Disposing clears all registries.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Reflection;
using System;

namespace buffet
{
    public class World : IDisposable
    {

        private ulong _guid;
        private Dictionary<Type, EntityManager> _mgrs = new Dictionary<Type, EntityManager>();
        private Dictionary<Type, List<KeyValuePair<Type, ulong>>> _evtListeners = new Dictionary<Type, List<KeyValuePair<Type, ulong>>>();
        private Dictionary<Type, Module> _modules = new Dictionary<Type, Module>();

        public World()
        {

        }

        public T AddEntityManager<T>() where T : EntityManager
        {
            var t = typeof(T);
            // T needs a public constructor that takes a World, because the instance is created
            // with this as its argument.
            var mgr = Activator.CreateInstance(t, this) as T;
            if (_mgrs.ContainsKey(t))
            {
                Debug.LogErrorFormat("Already has a mgr with typ:{0}", t);
                return null;
            }
            _mgrs[t] = mgr;
            return mgr;
        }

        public T GetEntityManager<T>() where T : EntityManager
        {
            Type t = typeof(T);
            if (!_mgrs.ContainsKey(t))
            {
                Debug.LogErrorFormat("cant find module with type:{0}", t.Name);
                return null;
            }
            return _mgrs[t] as T;
        }

        public T AddModule<T>() where T : Module, new()
        {
            var module = new T();
            var typ = module.GetType();
            if (_modules.ContainsKey(typ))
            {
                Debug.LogErrorFormat("Already has a module with type:{0}", typ);
                return null;
            }
            // The module is registered before Init, so its OnInit can already look itself or other
            // registered modules up.
            _modules[typ] = module;
            module.Init(this);
            return module;
        }

        public T GetModule<T>() where T : Module
        {
            var type = typeof(T);
            if (!_modules.ContainsKey(type))
            {
                Debug.LogErrorFormat("cant find module with type:{0}", type.Name);
                return null;
            }
            return _modules[type] as T;
        }

        public Entity GetEntity(System.Type type, ulong id)
        {
            // Throws if no manager was added under that exact type, unlike the other lookups,
            // which return null.
            return _mgrs[type].GetEntity(id);
        }

        public Entity GetEntity(ulong id)
        {
            // Managers are searched in dictionary order and the first match wins.
            foreach (var mgr in _mgrs)
            {
                var e = mgr.Value.GetEntity(id);
                if (e != null) return e;
            }
            return null;
        }

        public Entity GetEntity(int instId)
        {
            foreach (var mgr in _mgrs)
            {
                var e = mgr.Value.GetEntity(instId);
                if (e != null) return e;
            }
            return null;
        }

        public ulong GetGUID()
        {
            // The pre-increment makes the first id 1, leaving 0 free as the "no target" address
            // that SendEvent drops.
            return ++_guid;
        }

        public void Update(float dt)
        {
            foreach (var m in _mgrs.Values)
            {
                m.Update(dt);
            }
        }

        public void FixUpdate(float dt)
        {
            foreach (var m in _mgrs.Values)
                m.FixUpdate(dt);
        }

        public void LateUpdate(float dt)
        {
            foreach (var m in _mgrs.Values)
                m.LateUpdate(dt);
        }

        #region handle event



        public void SendEvent(GameEvent evt)
        {
            // An event with target 0 is dropped silently, as is one whose target id matches no
            // entity.
            if (evt.to == 0)
            {
                return;
            }
            else
            {
                var entity = GetEntity(evt.to);
                if (entity == null)
                    return;
                entity.RecvEvent(evt);
            }
        }
        #endregion

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        ~World()
        {
            Dispose(false);
        }

        /// <summary>
        /// Only an explicit Dispose clears the registries; the finalizer path releases nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                _mgrs.Clear();
                _evtListeners.Clear();
                _modules.Clear();
            }
        }
    }
}
