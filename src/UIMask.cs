using UnityEngine;
using DragonBones;
using UnityEngine.UI;

/// <summary>
/// Screen with no behaviour of its own; Start is overridden empty, so UIBase.Start does not run
/// here.
/// </summary>
public class UIMask : UIBase
{
    // Start is called before the first frame update
    protected override void Start()
    {

    }

}
