/*
 * Base for behaviours owned by an Entity: the entity calls Init to attach itself, then drives
 * Tick, FixTick and LateTick, which forward to the virtual hooks only while the component's own
 * active flag is set.
 */
using UnityEngine;
using System.Linq.Expressions;

namespace buffet
{
    public abstract class EntityComponent : MonoBehaviour
    {
        protected Entity _entity;

        /// <summary>
        /// Valid only after Init has set the owning entity.
        /// </summary>
        public World PWorld { get { return _entity.PWorld; } }

        protected bool _isActive;
        public bool PIsActive { get { return _isActive; } }

        public void Init(Entity entity)
        {
            _entity = entity;
            _isActive = true;
            OnInit();
        }

        /// <summary>
        /// Affects only this component's ticks, not its GameObject or its entity.
        /// </summary>
        public void SetActive(bool isActive)
        {
            _isActive = isActive;
        }

        /// <summary>
        /// Leaves the active flag unchanged and only runs OnReset.
        /// </summary>
        public void Reset()
        {
            OnReset();
        }

        public void Tick(float dt)
        {
            if (!_isActive)
                return;

            OnUpdate(dt);
        }

        public void FixTick(float dt)
        {
            if (!_isActive)
                return;

            OnFixUpdate(dt);
        }

        public void LateTick(float dt)
        {
            if (!_isActive)
                return;

            OnLateUpdate(dt);
        }

        public void SendEvent(GameEvent evt)
        {
            _entity.SendEvent(evt);
        }

        protected virtual void OnInit()
        {

        }

        protected virtual void OnReset()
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

        /// <summary>
        /// Unity sends these messages when a renderer on the object becomes visible or invisible to
        /// a camera.
        /// </summary>
        protected virtual void OnBecameVisible()
        {

        }

        protected virtual void OnBecameInvisible()
        {

        }

        protected T GetModule<T>() where T : Module
        {
            return _entity.GetModule<T>();
        }
    }
}
