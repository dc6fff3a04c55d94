// Stand-in for Coffee.UIExtensions.Unmask (a hole cut in a UI mask): setting fitTarget moves the
// mask onto the target at once.
using UnityEngine;

namespace Coffee.UIExtensions
{
    public class Unmask : MonoBehaviour
    {
        RectTransform _fitTarget;

        public RectTransform fitTarget
        {
            get { return _fitTarget; }
            set
            {
                _fitTarget = value;
                if (value != null) transform.position = value.position;
            }
        }
    }
}
