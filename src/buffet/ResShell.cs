/*
 * Pairs a GameObject with the first TrailRenderer found on it or its children, or null if there is
 * none.
 */
using UnityEngine;

namespace buffet
{
    public class ResShell
    {
        public GameObject res;
        public TrailRenderer trail;

        public ResShell(GameObject res)
        {
            this.res = res;
            trail = res.GetComponentInChildren<TrailRenderer>();
        }
    }
}
