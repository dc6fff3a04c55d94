/*
 * Tracks one kind of entity by id and by GameObject instance id, and drives their per-frame
 * updates. Subclasses build and release the concrete entities through OnCreateEntity and
 * OnDestroyEntity. Destruction is deferred: DestroyEntity only queues an id, and the queue is
 * drained at the end of Update, after every entity has been updated. Entities that report
 * themselves inactive after their update are queued automatically.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using System;
using System.Linq;

namespace buffet
{
    public abstract class EntityManager
    {
        protected World _world;
        protected Dictionary<ulong, Entity> _entities = new Dictionary<ulong, Entity>();
        /// <summary>
        /// Maps GameObject instance ids to entity ids for GetEntity(int).
        /// </summary>
        protected Dictionary<int, ulong> _go2entity = new Dictionary<int, ulong>();
        protected HashSet<ulong> _toDestroy = new HashSet<ulong>();

        public Dictionary<ulong, Entity> entities_map()
        {
            return _entities;
        }

        public EntityManager(World world)
        {
            _world = world;
        }

        protected abstract Entity OnCreateEntity(ulong id, World world, string res);

        protected abstract void OnDestroyEntity(Entity e);

        public void Update(float dt)
        {
            // Iterates a snapshot of the keys, so entities created during an update can be added
            // without invalidating the loop; they are first updated on the next frame.
            var keys = _entities.Keys.ToList();
            for (int i = 0; i < keys.Count; i++)
            {
                _entities[keys[i]].Update(dt);

                if (!_entities[keys[i]].PIsActive)
                {
                    // An entity deactivated during its own update is queued here, not removed.
                    DestroyEntity(_entities[keys[i]].PID);
                }
            }
            foreach (ulong id in _toDestroy)
            {
                if (!_entities.ContainsKey(id))
                    continue;
                var e = _entities[id];
                // Teardown order: deactivate, drop both lookups, reset the components, then let
                // the subclass release the entity.
                e.SetActive(false);
                _entities.Remove(id);

                if (e.PRes != null)
                {
                    var goInstId = e.PRes.GetInstanceID();
                    if (_go2entity.ContainsKey(goInstId))
                    {
                        _go2entity.Remove(goInstId);
                    }
                }
                e.Reset();
                this.OnDestroyEntity(e);
            }
            // The check above skips ids that are already gone, so each entity is torn down once.
            _toDestroy.Clear();
        }

        public void FixUpdate(float dt)
        {
            foreach (var e in _entities.Values)
                e.FixUpdate(dt);
        }

        public void LateUpdate(float dt)
        {
            foreach (var e in _entities.Values)
                e.LateUpdate(dt);
        }

        public Entity GetEntity(ulong id)
        {
            if (_entities.ContainsKey(id))
                return _entities[id];
            return null;
        }

        public Entity GetEntity(int instId)
        {
            if (!_go2entity.ContainsKey(instId))
                return null;
            var id = _go2entity[instId];
            return GetEntity(id);
        }

        /// <summary>
        /// The entity is registered before Init so its hooks can already find it by id; the result
        /// is null if the created entity is not a T.
        /// </summary>
        public T CreateEntity<T>(string resPath) where T : Entity
        {
            var id = _world.GetGUID();
            var entity = OnCreateEntity(id, _world, resPath);
            AddEntity(entity);
            entity.Init();
            return entity as T;
        }

        public void DestroyEntity(ulong id)
        {
            if (!_toDestroy.Contains(id))
                _toDestroy.Add(id);
        }

        public void DestroyEntity(Entity e)
        {
            DestroyEntity(e.PID);
        }

        protected bool AddEntity(Entity entity)
        {
            var id = entity.PID;
            var go = entity.PRes;
            // A duplicate id is logged and rejected, leaving the existing entity in place.
            if (_entities.ContainsKey(id))
            {
                Debug.LogErrorFormat("{0} manager already has a entity with id:{1}", this, id);
                return false;
            }
            _entities[id] = entity;
            if (go != null)
            {
                _go2entity[go.GetInstanceID()] = id;
            }
            return true;

        }

    }
}
