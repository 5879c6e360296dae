using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// Button that reports down, held and up through Action fields. A small per-frame state machine
/// drives these, separately from the onClick of the base Button.
/// </summary>
public class NovaButton : Button,IPointerDownHandler,IPointerUpHandler
{
	public enum ButtonStates
	{
		Off,                    // The component is not being interacted with
		ButtonDown,                 // Received an OnPointerDown, haven't received an UP yet - Can transition to either pressed or up 
		ButtonPressed,	            // User has the button down
		ButtonUp,                   // Received an onPointUp, hasn't transitioned out yet - next state is off 
		Disabled                    // The component is turned off 
	}

	public ButtonStates	CurrentState { get; protected set; }

	//保存鼠标按下事件
	public Action onPointDown;
	//保存鼠标按住持续触发事件
	public Action onPointPressed;
	//保存鼠标抬起事件
	public Action onPointUp;

	protected virtual void Update()
	{
		switch (CurrentState)
		{
		case ButtonStates.Off:
		case ButtonStates.ButtonDown:
		case ButtonStates.ButtonUp:
		case ButtonStates.Disabled:
			if (targetGraphic)
			{
				// Update rewrites the target colour every frame, which overrides the colour
				// transitions of the base Selectable.
				targetGraphic.color = colors.normalColor;
			}
			break;
		case ButtonStates.ButtonPressed:
				// Runs every frame while the button is held.
				OnPointerPressed();
				if(targetGraphic)
					targetGraphic.color = colors.pressedColor;
			break;
		}
	}
	/// <summary>
	/// LateUpdate moves ButtonDown to ButtonPressed, so onPointPressed first fires on the frame
	/// after the press. ButtonUp falls back to Off one frame after release.
	/// </summary>
	protected virtual void LateUpdate()
	{
		if (CurrentState == ButtonStates.ButtonUp)
			CurrentState = ButtonStates.Off;
		if (CurrentState == ButtonStates.ButtonDown)
			CurrentState = ButtonStates.ButtonPressed;
	}

	public virtual void OnPointerPressed()
	{
		CurrentState = ButtonStates.ButtonPressed;
		if (onPointPressed != null)
			onPointPressed();
	}

	public override void OnPointerDown(PointerEventData eventData)
	{
		CurrentState = ButtonStates.ButtonDown;
		if (onPointDown != null)
			onPointDown();
	}
		
	public override void OnPointerUp(PointerEventData eventData)
	{
		// An up with no matching down is ignored, and so is a repeated up.
		if (CurrentState != ButtonStates.ButtonPressed && CurrentState != ButtonStates.ButtonDown)
			return;

		CurrentState = ButtonStates.ButtonUp;
		if (onPointUp != null)
			onPointUp();
	}
}
