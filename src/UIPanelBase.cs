/*
 * Derives from UIBase and adds no members, so panels get only UIBase behavior.
 */
using UnityEngine;

public class UIPanelBase : UIBase {
}
