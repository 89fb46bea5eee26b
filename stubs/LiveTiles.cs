// Stand-in for the live tiles menu asset: a group of tiles whose TileClick event the host raises
// with Click(index).
using System;
using System.Collections.Generic;
using UnityEngine;

public class LiveTilesGroup : MonoBehaviour
{
    public List<LiveTile> Tiles = new List<LiveTile>();

    public event EventHandler<TileClickEventArgs> TileClick;

    public void Click(int index)
    {
        TileClick?.Invoke(this, new TileClickEventArgs { TileIndex = index });
    }
}

public class LiveTile
{
    public string Counter;
    public Texture2D[] BackImages;
}

public class TileClickEventArgs : EventArgs
{
    public int TileIndex;
}
