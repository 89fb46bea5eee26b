// Stand-in for the touch-input asset's Gesture class (fed by src/BasicDetector.cs): OnTouchDown raises
// onTouchDownE and OnMouse1 raises onMouse1E with the position; the other calls do nothing.
using System;
using UnityEngine;

public static class Gesture
{
    public static event Action<Vector2> onTouchDownE, onMouse1E;

    public static void OnTouchDown(Vector2 position)
    {
        onTouchDownE?.Invoke(position);
    }

    public static void OnTouchUp(Vector2 position)
    {
    }

    public static void OnTouch(Vector2 position)
    {
    }

    public static void OnMouse1Down(Vector2 position)
    {
    }

    public static void OnMouse1Up(Vector2 position)
    {
    }

    public static void OnMouse1(Vector2 position)
    {
        onMouse1E?.Invoke(position);
    }

    public static void OnMouse2Down(Vector2 position)
    {
    }

    public static void OnMouse2Up(Vector2 position)
    {
    }

    public static void OnMouse2(Vector2 position)
    {
    }
}
