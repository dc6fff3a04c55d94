/*
 * Wraps a Unity GameObject as a game entity that owns EntityComponent behaviours, keyed by their
 * concrete type, and forwards frame ticks to them. An EntityManager constructs it, registers it
 * and then calls Init, which runs the entity's own OnInit before initializing each component on
 * the object. Update, FixUpdate and LateUpdate run the entity hook first and then tick the
 * registered components, and do nothing once the entity is inactive. Events addressed to the
 * entity's own id are handled locally, and all others go through the World.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using System.Reflection;

namespace buffet
{
    public class Entity
    {
        protected ulong _id;
        public ulong PID { get { return _id; } }

        protected bool _isActive;
        protected GameObject _res;
        public GameObject PRes { get { return _res; } }

        protected World _world;
        public World PWorld { get { return _world; } }

        public bool PIsActive { get { return _isActive; } }

        /// <summary>
        /// Keyed by each component's runtime type, so if an object carries two components of the
        /// same class, only the last one is registered.
        /// </summary>
        protected Dictionary<Type, EntityComponent> _components = new Dictionary<Type, EntityComponent>();
        private Dictionary<Type, List<EntityComponent>> _evtListeners = new Dictionary<Type, List<EntityComponent>>();

        public Entity(ulong id, World world, GameObject res)
        {
            _id = id;
            _res = res;
            _world = world;

            if (_res != null)
            {
                var components = _res.GetComponents<EntityComponent>();
                foreach (var c in components)
                {
                    var typ = c.GetType();
                    _components[typ] = c;
                }
            }

            _isActive = true;
        }

        /// <summary>
        /// CreateEntity calls this after registering the entity, so the entity can already be found
        /// by id while the init hooks run.
        /// </summary>
        public void Init()
        {
            OnInit();
            var components = _res.GetComponents<EntityComponent>();
            foreach (var c in components)
            {
                c.Init(this);
            }
        }

        /// <summary>
        /// An inactive entity skips its ticks and is queued for destruction on its manager's next
        /// Update.
        /// </summary>
        public void SetActive(bool isActive)
        {
            _isActive = isActive;
            if (_res != null)
            {
                _res.SetActive(isActive);
            }
        }

        public void SendEvent(GameEvent evt)
        {
            // An event addressed to this entity is delivered directly, without a World lookup.
            if (evt.to == _id)
            {
                RecvEvent(evt);
                return;
            }
            _world.SendEvent(evt);
        }

        public void RecvEvent(GameEvent evt)
        {
            OnRecvEvent(evt);
        }

        /// <summary>
        /// Returns null when there is no GameObject; otherwise the new component is registered and
        /// initialized at once, so it ticks from the next update.
        /// </summary>
        public TCom Addomponent<TCom>() where TCom : EntityComponent
        {
            if (_res == null)
                return null;
            var com = _res.AddComponent<TCom>();
            var typ = com.GetType();
            _components[typ] = com;
            com.Init(this);
            return com;
        }

        /// <summary>
        /// The lookup matches the exact requested type only, so asking for a base class of a
        /// registered component returns null.
        /// </summary>
        public TCom GetComponent<TCom>() where TCom : EntityComponent
        {
            var t = typeof(TCom);
            EntityComponent com;
            if (!_components.TryGetValue(t, out com))
                return null;
            return com as TCom;
        }

        public void Update(float dt)
        {
            if (!_isActive)
                return;

            OnUpdate(dt);
            foreach (EntityComponent c in _components.Values)
            {
                c.Tick(dt);
            }
        }

        public void FixUpdate(float dt)
        {
            if (!_isActive)
                return;
            OnFixUpdate(dt);
            foreach (EntityComponent c in _components.Values)
            {
                c.FixTick(dt);
            }
        }

        public void LateUpdate(float dt)
        {
            if (!_isActive)
                return;

            OnLateUpdate(dt);
            foreach (EntityComponent c in _components.Values)
            {
                c.LateTick(dt);
            }
        }

        /// <summary>
        /// Deactivates first, then resets the components before the entity's own OnReset runs.
        /// </summary>
        public void Reset()
        {
            SetActive(false);
            foreach (EntityComponent c in _components.Values)
            {
                c.Reset();
            }
            OnReset();
        }

        public T GetModule<T>() where T : Module
        {
            return _world.GetModule<T>();
        }

        public void UpdateCollider(bool enable)
        {
            // Includes colliders on the root object as well as on active children.
            var colliders = _res.GetComponentsInChildren<Collider>();
            foreach (var c in colliders)
            {
                c.enabled = enable;
            }
        }

        public void JumpWithSpeed(Vector3 target, float speed)
        {
            var mComponent = GetComponent<ComMovement>();
            if(mComponent == null)
                return;
            mComponent.PSpeed = speed;
            mComponent.InitPosAndTarget(_res.transform.position, target);
        }

        public void JumpWithTime(Vector3 target, float time)
        {
            var pos = Vector3.zero;
            pos.x = target.x;
            pos.y = target.y;
            pos.z = target.z;

            // For a Zombie-tagged object, a zero target is replaced by the player's position on
            // the ground plane.
            if (_res.tag=="Zombie" && target == Vector3.zero)
            {
                pos.x = GameGlobal.Get().PlayerPosition.x;
                pos.y = 0f;
                pos.z = GameGlobal.Get().PlayerPosition.z;
            }
            // Speed is derived from the duration: a time of 2 gives 50 / 2 = 25.
            JumpWithSpeed(pos, 50.0f / time);
        }

        protected virtual void OnInit()
        {

        }

        protected virtual void OnUpdate(float dt)
        {

        }

        protected virtual void OnFixUpdate(float dt)
        {

        }

        protected virtual void OnLateUpdate(float dt)
        {

        }

        protected virtual void OnReset()
        {

        }

        protected virtual void OnRecvEvent(GameEvent evt)
        {

        }

    }
}
