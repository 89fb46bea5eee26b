/*
 * Each frame, forwards touch or mouse input to Gesture's static handlers. Touch wins: mouse
 * buttons 0 and 2 are polled only when no touch is active.
 */
using UnityEngine;

public class BasicDetector : MonoBehaviour {
	
	void Start () {
		
	}
	

	void Update () {
		//Monitor for touch, based on XNA code.
        if (Input.touchCount > 0)
        {
            // Every touch in the frame is dispatched, so two fingers produce two handler calls in
            // the same frame.
            foreach (Touch t in Input.touches)
            {
                // Canceled, Moved and Stationary all fall through to the else branch, so a
                // canceled touch is reported through OnTouch, not OnTouchUp.
                if (t.phase == TouchPhase.Began)
                    Gesture.OnTouchDown(t.position);
                else if (t.phase == TouchPhase.Ended)
                    Gesture.OnTouchUp(t.position);
                else
                    Gesture.OnTouch(t.position);
            }
        }
        else if (Input.touchCount == 0)
        {
            // Down, up and held are exclusive per frame, so on the press frame only OnMouse1Down
            // fires, not OnMouse1.
            if (Input.GetMouseButtonDown(0))
                Gesture.OnMouse1Down(Input.mousePosition);
            else if (Input.GetMouseButtonUp(0))
                Gesture.OnMouse1Up(Input.mousePosition);
            else if (Input.GetMouseButton(0))
                Gesture.OnMouse1(Input.mousePosition);

            // Button 2 is checked independently of button 0, so both can fire in the same frame.
            if (Input.GetMouseButtonDown(2))
                Gesture.OnMouse2Down(Input.mousePosition);
            else if (Input.GetMouseButtonUp(2))
                Gesture.OnMouse2Up(Input.mousePosition);
            else if (Input.GetMouseButton(2))
                Gesture.OnMouse2(Input.mousePosition);
        }
	}
}
