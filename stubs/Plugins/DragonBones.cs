// Stand-in for DragonBones (DragonBones.UnityArmatureComponent): no skeleton is drawn; its
// animation records what plays.
using UnityEngine;

namespace DragonBones
{
    public class UnityArmatureComponent : MonoBehaviour
    {
        public Animation animation { get; } = new Animation();

        // Nested, so that `Animation` in files using both UnityEngine and DragonBones stays Unity's.
        public class Animation
        {
            public string lastAnimationName { get; private set; }

            public void Play(string animationName, int playTimes = -1)
            {
                lastAnimationName = animationName;
            }

            public void Stop() { }
        }
    }
}
