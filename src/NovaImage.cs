/*
 * An Image that stays out of its canvas's raycast graphic list while raycastTarget is off. It does
 * this after a parent change, a hierarchy change or an enable, each of which can register it again
 * in the base call. depth reads the renderer cached in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class NovaImage : Image
{
	public CanvasRenderer canvasRenderer;

	protected override void Awake()
	{
		base.Awake();
		canvasRenderer = GetComponent<CanvasRenderer>();
	}

	public int depth
	{
		get
		{
			return canvasRenderer.absoluteDepth;
		}
	}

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
