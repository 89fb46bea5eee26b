using System.Collections.Generic;

/// <summary>
/// Collects one frame's draw calls. Clear hands them to OnGUI as LastSpriteQueue and starts an
/// empty list, so each frame's sprites are drawn once.
/// </summary>
public class DrawQueue
{
    internal List<DrawSpriteCall> SpriteQueue = new List<DrawSpriteCall>();
    internal List<DrawStringCall> StringQueue = new List<DrawStringCall>();
    internal List<DrawSpriteCall> LastSpriteQueue = new List<DrawSpriteCall>();

    public void Clear()
    {
        LastSpriteQueue = SpriteQueue;
        SpriteQueue = new List<DrawSpriteCall>();
        StringQueue.Clear();
    }
}
