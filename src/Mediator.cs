using UnityEngine;
using System.Collections.Generic;
using BrickIt.Controllers;
using BrickIt.Model;

/// <summary>
/// Fills the board tile menu: tile 0 opens Highscore, and tile n plays board n, stored as level
/// index n-1.
/// </summary>
public class Mediator : MonoBehaviour {
	
	public GameObject welcomeScreen_GO;
	public GameObject gameScreen_GO;
	
	private LiveTilesGroup welcomeScreen_Featured;
	
	// Use this for initialization
	void Start () {
		if (welcomeScreen_GO != null)
        {
            welcomeScreen_Featured = welcomeScreen_GO.GetComponents<LiveTilesGroup>()[0];
        }

        if (welcomeScreen_Featured != null)
        {
            welcomeScreen_Featured.TileClick
                += new System.EventHandler<TileClickEventArgs>(welcomeScreen_Featured_TileClick);
        }
		List<CompletedLevels> completedLevels = LevelsCompletedController.CompletedLevels;
		// On a first run, level 0 is marked complete so that board 1 is playable.
		if(completedLevels.Count <= 0) 
			LevelsCompletedController.ForceLevelComplete(0);
		
		// Tile i+1 shows board i+1; tile 0 is left as is.
		for(int i = 0; i < welcomeScreen_Featured.Tiles.Count-1; i++){
			LiveTile tile = welcomeScreen_Featured.Tiles[i+1];
			
			string tileTitle = GetBoardText(i+1);
			
			tile.Counter = tileTitle;
			
			string imageName = GetBoardImage(i+1);
			
			Texture2D[] backImages = {
  				(Texture2D)Resources.Load(imageName)
			};
			tile.BackImages = backImages;
		}
	}

	/// <summary>
	/// A nonzero overwrittenText replaces the shown board number, while the unlock check still uses
	/// level.
	/// </summary>
	private string GetBoardText(int level, int overwrittenText = 0)
	{
		int index = overwrittenText;

		if(index == 0)
			index = level;
		
		if(LevelsCompletedController.IsLevelCompleted(level-1))
		{
			return string.Format("Board {0}", index);
		}
		else
		{
			int winsLeft = LevelsCompletedController.WinLeftUntilCompleted(level-1);
			// A singular "win" is used when exactly one win is left.
			if( winsLeft == 1) {
				return string.Format("Board {0} - {1} win to unlock", index, winsLeft);
			}
			else {
				return string.Format("Board {0} - {1} wins to unlock", index, winsLeft);
			}
		}
	}
	
	private string GetBoardImage(int level)
	{
		if(LevelsCompletedController.IsLevelCompleted(level-1))
		{
			return @"LevelsImages/Group1Board"+level;
		}
		else
		{
			// Locked boards load the gray image, e.g. "LevelsImages/Group1Board3Gray".
			return @"LevelsImages/Group1Board"+level+"Gray";
		}
	}
	
	private void welcomeScreen_Featured_TileClick(object sender, TileClickEventArgs e)
    {
		if(e.TileIndex == 0) {
			Application.LoadLevel("Highscore");
		}
		else if(LevelsCompletedController.IsLevelCompleted(e.TileIndex-1))
		{
	        // The Game scene reads this zero-based level index.
	        PlayerPrefs.SetInt("CurrentLevel", e.TileIndex-1);
			Application.LoadLevel("Game");
	    }
    }
}
