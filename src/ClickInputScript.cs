/*
 * Turns left-button presses into single, double and delayed single click events, each carrying the
 * screen position of the first press. A press counts a click. A release fires the single or double
 * event and opens a 0.15 s window. If that window expires with only one click counted, the delayed
 * event fires as well. Moving the held button more than 1% of screen height, or any button
 * capture, cancels the sequence.
 */
using UnityEngine;

public class ClickInputScript : MonoBehaviour
{
	public delegate void ClickHandlerDelegate (Vector3 clickPosition);
	public static event ClickHandlerDelegate singleClickEvent;
	public static event ClickHandlerDelegate delayedSingleClickEvent;
	public static event ClickHandlerDelegate doubleClickEvent;

	int clickCounter;
	float clickTimer;
	Vector3 initialClickPosition;
	int buttonCaptureCount;

	void Start()
	{
		clickCounter = 0;
		clickTimer = 0;
		buttonCaptureCount = 0;
	}

	void OnEnable()
	{
		ButtonScript.buttonCaptureEvent += new ButtonScript.ButtonHandlerDelegate(onButtonCaptureEvent);
		ButtonScript.buttonReleaseEvent += new ButtonScript.ButtonHandlerDelegate(onButtonReleaseEvent);
	}

	void OnDisable()
	{
		ButtonScript.buttonCaptureEvent -= new ButtonScript.ButtonHandlerDelegate(onButtonCaptureEvent);
		ButtonScript.buttonReleaseEvent -= new ButtonScript.ButtonHandlerDelegate(onButtonReleaseEvent);
	}

	void onButtonCaptureEvent(ButtonScript source)
	{
		buttonCaptureCount++;
	}

	void onButtonReleaseEvent(ButtonScript source)
	{
		buttonCaptureCount--;
	}

	void Update()
	{
		if (buttonCaptureCount != 0)
		{
			clickTimer = 0;
			clickCounter = 0;
			return;
		}

		// For example, on a 1080-pixel-high screen, dragging more than 10.8 pixels with the button
		// held cancels the click.
		if (clickCounter > 0 && Input.GetMouseButton(0) && (Vector3.Distance(Input.mousePosition, initialClickPosition) > Screen.height * 0.01f))
		{
			clickTimer = 0;
			clickCounter = 0;
			return;
		}
		
		if (Input.GetMouseButtonDown(0))
		{
			if (clickCounter == 0)
			{
				initialClickPosition = Input.mousePosition;
			}
			clickTimer = 0;
			clickCounter++;
		}
		else
		if (Input.GetMouseButtonUp(0))
		{
			if (clickCounter == 1)
			{
				if (singleClickEvent != null)
				{
					singleClickEvent(initialClickPosition);
				}
			}
			else
			if (clickCounter == 2)
			{
				if (doubleClickEvent != null)
				{
					doubleClickEvent(initialClickPosition);
				}
			}
			// A press within this window resets the timer and raises clickCounter to 2.
			clickTimer = 0.15f;
		}

		if (clickTimer > 0)
		{
			clickTimer -= Time.deltaTime;
			if (clickTimer <= 0)
			{
				clickTimer = 0;
				if (clickCounter == 1)
				{
					if (delayedSingleClickEvent != null)
					{
						delayedSingleClickEvent(initialClickPosition);
					}
				}
				clickCounter = 0;
			}
		}
	}
}
