using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// <summary>
	/// GraphicRaycaster that reports at most one graphic per canvas, the one with the highest
	/// depth. It does no work while dragging or when the canvas position is off screen.
	/// </summary>
	public class NovaGraphicRaycaster : GraphicRaycaster
	{
		public Camera TargetCamera;

		private Canvas canvas;
		/// <summary>
		/// 重写 优先使用TargetCamera
		/// </summary>
		public override Camera eventCamera
		{
			get
			{
				// Falls back to the base camera once and keeps it. Later changes to the base event
				// camera are not picked up.
				if (TargetCamera == null)
				{
					TargetCamera = base.eventCamera;
				}
				return TargetCamera;
			}
		}
		protected override void Awake()
		{
			canvas = GetComponent<Canvas>();
		}
		#region 常规优化
		private Vector3 mLastCheckPostion = Vector3.zero;
		[NonSerialized]
		private List<Graphic> m_RaycastResults = new List<Graphic>();
		[NonSerialized]
		private static readonly List<Graphic> s_SortedGraphics = new List<Graphic>();
		public bool _IsOutScreen;
		/// <summary>
		/// The position is only projected again when the transform moves. A canvas that sits
		/// exactly at the origin is never projected, so the serialized _IsOutScreen value stands.
		/// </summary>
		public bool IsOutScreen
		{
			get
			{
				Vector3 curPos = transform.position;
				if (curPos.x != mLastCheckPostion.x || curPos.y != mLastCheckPostion.y || curPos.z != mLastCheckPostion.z)
				{
					//刷新位置
					mLastCheckPostion = curPos;
					CheckOutScreenMethod(curPos);
				}

				return _IsOutScreen;
			}
		}
		void CheckOutScreenMethod(Vector3 curPos)
		{
			bool isOutScreen = false;
			// An overlay canvas has no event camera; its position is already in screen pixels.
			Vector3 viewPort = eventCamera == null ? new Vector3(curPos.x / Screen.width, curPos.y / Screen.height) : eventCamera.WorldToViewportPoint(curPos);
			//判断如果点位超出屏幕了，就别射线了。反正也不需要。
			if (viewPort.x < 0 || viewPort.y < 0 || viewPort.x > 1 || viewPort.y > 1)
			{
				// Viewport coordinates run from 0 to 1 on both axes inside the camera view.
				isOutScreen = true;
			}

			_IsOutScreen = isOutScreen;
		}

		public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
		{



			// No hits are reported while a drag is in progress.
			if (eventData.dragging)
				return;

			if (canvas == null)
				return;
			if (IsOutScreen)
				return;
			var foundGraphics = GraphicRegistry.GetGraphicsForCanvas(canvas);
			if (foundGraphics == null || foundGraphics.Count == 0)
				return;


			int displayIndex;
			var currentEventCamera = eventCamera; // Propery can call Camera.main, so cache the reference

			// Overlay canvases, and canvases with no camera, use the canvas's own display. All
			// others use the display of the camera.
			if (canvas.renderMode == RenderMode.ScreenSpaceOverlay || currentEventCamera == null)
				displayIndex = canvas.targetDisplay;
			else
				displayIndex = currentEventCamera.targetDisplay;

			var eventPosition = Display.RelativeMouseAt(eventData.position);
			if (eventPosition != Vector3.zero)
			{
				// We support multiple display and display identification based on event position.

				int eventDisplayIndex = (int)eventPosition.z;

				// Discard events that are not part of this display so the user does not interact with multiple displays at once.
				if (eventDisplayIndex != displayIndex)
					return;
			}
			else
			{
				// The multiple display system is not supported on all platforms, when it is not supported the returned position
				// will be all zeros so when the returned index is 0 we will default to the event data to be safe.
				eventPosition = eventData.position;

				// We dont really know in which display the event occured. We will process the event assuming it occured in our display.
			}

			// Convert to view space
			Vector2 pos;
			if (currentEventCamera == null)
			{
				// Multiple display support only when not the main display. For display 0 the reported
				// resolution is always the desktops resolution since its part of the display API,
				// so we use the standard none multiple display method. (case 741751)
				float w = Screen.width;
				float h = Screen.height;
				if (displayIndex > 0 && displayIndex < Display.displays.Length)
				{
					w = Display.displays[displayIndex].systemWidth;
					h = Display.displays[displayIndex].systemHeight;
				}
				// For example, a pointer at (960, 540) on a 1920x1080 screen gives (0.5, 0.5).
				pos = new Vector2(eventPosition.x / w, eventPosition.y / h);
			}
			else
				pos = currentEventCamera.ScreenToViewportPoint(eventPosition);

			// If it's outside the camera's viewport, do nothing
			if (pos.x < 0f || pos.x > 1f || pos.y < 0f || pos.y > 1f)
				return;

			float hitDistance = float.MaxValue;

			Ray ray = new Ray();

			if (currentEventCamera != null)
				ray = currentEventCamera.ScreenPointToRay(eventPosition);

			{
				m_RaycastResults.Clear();
				// The helper adds at most one graphic, so the loop below runs zero or one times.
				Raycast(canvas, currentEventCamera, eventPosition, foundGraphics, m_RaycastResults);

				int totalCount = m_RaycastResults.Count;
				for (var index = 0; index < totalCount; index++)
				{
					var go = m_RaycastResults[index].gameObject;
					bool appendGraphic = true;

					if (ignoreReversedGraphics)
					{
						if (currentEventCamera == null)
						{
							// If we dont have a camera we know that we should always be facing forward
							var dir = go.transform.rotation * Vector3.forward; // 如果渲染的时候都是朝向了摄像机的方向， Vector3.forward 则等于 摄像机到 当前节点的方向
							appendGraphic = Vector3.Dot(Vector3.forward, dir) > 0;　// 计算 当前点与摄像机的角度 
						}
						else
						{
							// If we have a camera compare the direction against the cameras forward.
							var cameraFoward = currentEventCamera.transform.rotation * Vector3.forward;
							var dir = go.transform.rotation * Vector3.forward;
							appendGraphic = Vector3.Dot(cameraFoward, dir) > 0;
						}
					}

					if (appendGraphic)
					{
						float distance = 0;

						if (currentEventCamera == null || canvas.renderMode == RenderMode.ScreenSpaceOverlay)
							distance = 0;
						else
						{
							// Ray-plane intersection: the distance along the camera ray to the
							// graphic's plane. For a plane facing the camera 10 units ahead and a
							// straight-ahead ray, the distance is 10.
							Transform trans = go.transform;
							Vector3 transForward = trans.forward;
							// http://geomalgorithms.com/a06-_intersect-2.html
							distance = (Vector3.Dot(transForward, trans.position - currentEventCamera.transform.position) / Vector3.Dot(transForward, ray.direction));

							// Check to see if the go is behind the camera.
							if (distance < 0)
								continue;
						}

						if (distance >= hitDistance)
							continue;


						// The index is the position in the shared list. Depth and sorting values
						// let the EventSystem rank this hit against other raycasters.
						var castResult = new RaycastResult
						{
							gameObject = go,
							module = this,
							distance = distance,
							screenPosition = eventPosition,
							index = resultAppendList.Count,
							depth = m_RaycastResults[index].depth,
							sortingLayer = canvas.sortingLayerID,
							sortingOrder = canvas.sortingOrder
						};
						resultAppendList.Add(castResult); //把此场景节点加入 result,作为场景节点上对应的 eventData
					}
				}
			}
		}
		/// <summary>
		/// Skips graphics that are not drawn, not raycast targets, culled, outside the pointer rect
		/// or past the far clip plane. Of the rest, only the hit with the highest depth is
		/// returned.
		/// </summary>
		private static void Raycast(Canvas canvas, Camera eventCamera, Vector2 pointerPosition, IList<Graphic> foundGraphics, List<Graphic> results)
		{
			s_SortedGraphics.Clear();
			int totalCount = foundGraphics.Count;
			Graphic bestGraphic = null;
			// Depth -1 means not drawn, and such graphics are skipped. The strict > means the
			// first graphic in registry order wins a tie.
			int bestDepth = -1;//记录最表层节点的 depth
			for (int i = 0; i < totalCount; ++i)
			{
				var graphic = foundGraphics[i];
				var depth = graphic.depth;
				if (depth == -1 || !graphic.raycastTarget || graphic.canvasRenderer.cull || !RectTransformUtility.RectangleContainsScreenPoint(graphic.rectTransform, pointerPosition, eventCamera))
					continue;
				if (eventCamera != null && eventCamera.WorldToScreenPoint(graphic.rectTransform.position).z > eventCamera.farClipPlane)
					continue;
				if (graphic.Raycast(pointerPosition, eventCamera))
				{
					s_SortedGraphics.Add(graphic);
					if (depth > bestDepth)
					{
						bestDepth = depth;
						bestGraphic = graphic;
					}
				}
			}
			if (bestGraphic != null)
				results.Add(bestGraphic);
		}

		/// <summary>
		/// The cast picks NovaImage's own depth member, which hides Graphic.depth.
		/// </summary>
		public static int GetGraphicDepth(Graphic graphic)
		{
			if (graphic is NovaImage)
			{
				return (graphic as NovaImage).depth;
			}
			else
			{
				return graphic.depth;
			}
		}

		/// <summary>
		/// The cast picks NovaImage's cached canvasRenderer field, which hides the base property.
		/// </summary>
		public static CanvasRenderer GetGraphicCanvasRenderer(Graphic graphic)
		{
			if (graphic is NovaImage)
			{
				return (graphic as NovaImage).canvasRenderer;
			}
			else
			{
				return graphic.canvasRenderer;
			}
		}

		#endregion
	}
}
