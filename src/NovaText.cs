/*
 * A Text that, like NovaImage, unregisters itself from its canvas's raycast graphics after a
 * parent change, a hierarchy change or an enable while raycastTarget is off.
 */
using UnityEngine;
using UnityEngine.UI;

public class NovaText : Text
{

	protected override void OnTransformParentChanged()
	{
		base.OnTransformParentChanged();
		if (!raycastTarget)
		{
			GraphicRegistry.UnregisterGraphicForCanvas(canvas, this);
		}
	}

	protected override void OnCanvasHierarchyChanged()
	{
		base.OnCanvasHierarchyChanged();
		if (!raycastTarget)
		{
			GraphicRegistry.UnregisterGraphicForCanvas(canvas, this);
		}
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		if (!raycastTarget)
		{
			GraphicRegistry.UnregisterGraphicForCanvas(canvas, this);
		}
	}
}
