/*
 * Base for world-wide services that a World creates, registers by type and then initializes; each
 * also serves as a key-value store for float, int and Vector3 values.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Reflection;

namespace buffet
{
    public abstract class Module
    {
        protected World _world;
        protected Dictionary<string, float> _floatVals = new Dictionary<string, float>();
        protected Dictionary<string, int> _intVals = new Dictionary<string, int>();
        protected Dictionary<string, Vector3> _vecVals = new Dictionary<string, Vector3>();

        public void Init(World world)
        {
            _world = world;
            OnInit();
        }

        protected virtual void OnInit()
        {

        }

        public void SetFloat(string k, float v)
        {
            _floatVals[k] = v;
        }

        public void SetInt(string k, int v)
        {
            _intVals[k] = v;
        }

        public void SetVec3(string k, Vector3 v)
        {
            _vecVals[k] = v;
        }

        public float GetFloat(string k)
        {
            // A missing key yields NaN, and since NaN never equals itself, callers must test the
            // result with float.IsNaN.
            if (!_floatVals.ContainsKey(k))
                return float.NaN;
            return _floatVals[k];
        }

        public int GetInt(string k)
        {
            // int.MinValue signals a missing key.
            if (!_intVals.ContainsKey(k))
                return int.MinValue;
            return _intVals[k];
        }

        public Vector3 GetVec3(string k)
        {
            // A missing key and a stored zero vector both read as Vector3.zero.
            if (!_vecVals.ContainsKey(k))
                return Vector3.zero;
            return _vecVals[k];
        }
    }
}
