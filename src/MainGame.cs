using System;
using UnityEngine;
using System.Xml.Serialization;
using BrickIt;
using Assets.Scripts;
using BrickIt.Controllers;


/// <summary>
/// Runs the game page each frame and draws it with immediate-mode GUI in a fixed 1020x768 layout
/// space that OnGUI scales to the real screen.
/// </summary>
public class MainGame : MonoBehaviour {
	public static float ScreenWidth = 1020;
	public static float ScreenHeight = 768;

	private GamePage _game;
	
	private float _timeleft = 0;
	private Color _color;
	private Rect _rect = new Rect(0, 0, 1, 1);
	public float UpdateInterval = 0.5f;
	
	public GUIStyle Style;
	public GUIStyle StyleGameOver;
	public GUIStyle HeaderTextStyle;
	
	private void Start() {
		Application.targetFrameRate = 60;
        ObjectManager.Initialize();
        // Pools are rebuilt before the game page is created and begun.
        Microsoft.Xna.Framework.Media.MediaPlayer.AudioSource = gameObject.AddComponent<AudioSource>();
		
		_game = new GamePage();
		_game.Begin();
		
		_timeleft = UpdateInterval;
		BrickIt.Controllers.ItemController.SetRandom();
    }
	
	void OnEnable() {
        Gesture.onMouse1E += Pressed;
        Gesture.onTouchDownE += Pressed;
    }
	
	void OnDisable() {
        Gesture.onMouse1E -= Pressed;
        Gesture.onTouchDownE -= Pressed;
    }
	
	private void Pressed(Vector2 pos)
    {
        if (_game != null) {
            _game.TouchPressed(pos);
        }
    }
	
	//on button Pause game is clicked. change the paused accordingly
	public void Pause() {
		_game.PauseGame();
	}
	
	//on button Continue game is clicked. change the paused accordingly
	public void Continue() {
		_game.Continue();
	}
	
	private void Update() {		
		float elapsed = Time.deltaTime;
		
		// Caps one step at 50 ms, so a 0.2 s hitch advances the game by only 0.05 s.
		if (elapsed > 0.05f)
			elapsed = 0.05f;
		
   		if (_game != null) {
			_game.Tick(elapsed);
			// Cleared after every Tick so queued draw calls don't pile up across frames.
			_game.DrawQueue.Clear();
		}

        _timeleft -= Time.deltaTime;
        if( _timeleft <= 0.0 ) {
            _timeleft = UpdateInterval;
        }
	}

 	/// <summary>
 	/// Unity calls this on both leaving and returning to the app, and Pause runs in either case.
 	/// </summary>
 	private void OnApplicationPause(bool paused) {
		if(_game != null) {
			Pause ();
		}
	}

	private void OnGUI() {
		try {
			Matrix4x4 reset = GUI.matrix;

			float scaleX = Screen.width / ScreenWidth;
			float scaleY = Screen.height / ScreenHeight;
			
			// Stretches each axis on its own, so aspect is not kept: a 1280x720 screen gives 1.255
			// by 0.9375.
			GUI.matrix = Matrix4x4.TRS(new Vector3(0, 0, 0), Quaternion.identity, new Vector3(scaleX, scaleY, 1));

			if(_game != null) {
				// Bricks are drawn before sprites, so sprites appear on top.
				foreach (BrickIt.Actors.Brick brick in _game.Mylevel.Bricks) {
	                if (brick.Enabled) {
	                    Texture2D texb;
	                    switch (brick.Type) {
	                        case BrickIt.Model.BrickType.Hard:
	                        case BrickIt.Model.BrickType.Red:
	                        case BrickIt.Model.BrickType.Yellow:
	                        case BrickIt.Model.BrickType.Blue:
	                        case BrickIt.Model.BrickType.Purple:
	                        case BrickIt.Model.BrickType.Metal:
	                        case BrickIt.Model.BrickType.GreenLight:
	                        case BrickIt.Model.BrickType.GreenDark:
	                        case BrickIt.Model.BrickType.LightRed:
	                            texb = Texture2DController.BrickTex[brick.TypeAsInt].UnityTexture;
	                            break;
	                        case BrickIt.Model.BrickType.Explosive:
	                            // Explosive bricks show the current frame of their animation.
	                            texb = brick._animatedSprite.GetTexture.UnityTexture;
	                            break;
            
	                        case BrickIt.Model.BrickType.Invisible:
	                            if (!brick.Invisible)
	                                texb = Texture2DController.BrickTex[brick.TypeAsInt].UnityTexture;
	                            else
	                                continue;
	                            break;
	                        default:
	                            // A BrickType with no case here throws, and the catch below ends
	                            // this OnGUI pass, skipping all later drawing.
	                            throw new Exception();
	                    }
                
                        float x = brick.Position.X;
                        float y = brick.Position.Y;
                        float width = texb.width;
                        float height = texb.height;
                		
						GUI.color = Color.white;
						// _rect spans the whole texture (0..1), so bricks draw at native texture
						// size.
						GUI.DrawTextureWithTexCoords(new Rect(x, y, width * Mathf.Abs(_rect.width), height * Mathf.Abs(_rect.height)), texb, _rect);
	                }
	            }
	            
				foreach (DrawSpriteCall call in _game.DrawQueue.LastSpriteQueue) {
	                float x = call.Position.X;
                    float y = call.Position.Y;

                    // Position is the sprite's anchor, so the origin offset is removed to get its
                    // top-left corner.
                    x -= call.Origin.X;
                    y -= call.Origin.Y;
                    
                    float width = call.Texture2D.UnityTexture.width;
                    float height = call.Texture2D.UnityTexture.height;
                    // The Color vector's X, Y, Z and W map to red, green, blue and alpha.
                    _color.r = call.Color.X;
                    _color.g = call.Color.Y;
                    _color.b = call.Color.Z;
                    _color.a = call.Color.W;

					GUI.color = _color;
					//using the texture coordinate of rect to determine which part of the texture is shown.
					GUI.DrawTextureWithTexCoords(new Rect(x, y, width * Mathf.Abs(_rect.width), height * Mathf.Abs(_rect.height)), call.Texture2D.UnityTexture, _rect);
                }
				//in case the player pressed pause button
				if(_game.GamePaused && !_game.GameOver) {
					// Centers the 400x150 box: (1020/2) - 200 = 310 and (768/2) - 75 = 309.
					float xPos = (ScreenWidth/2) - 200;
					float yPos = (ScreenHeight/2) - 75;
					
					GUI.Box(new Rect(xPos, yPos, 400, 150), string.Empty, Style);
					GUI.Label(new Rect(xPos, yPos + 30, 400, 20), "GAME PAUSED", HeaderTextStyle);
					if(GUI.Button(new Rect(xPos + 22, yPos + 90, 175, 37), "RESUME", HeaderTextStyle)) {
						_game.Continue();
					}
					if(GUI.Button(new Rect(xPos + 202, yPos + 90, 175, 37), "QUIT", HeaderTextStyle)) {
						// Quitting from pause returns to Menu, while quitting after game over goes
						// to Highscore.
						Application.LoadLevel("Menu");
					}
				}
				//in case the player ran out of balls and lost the level
				else if(_game.GameOver) {
					float xPos = (ScreenWidth/2) - 200;
					float yPos = (ScreenHeight/2) - 75;
					
					GUI.Box(new Rect(xPos, yPos, 400, 150), string.Empty, StyleGameOver);
					GUI.Label(new Rect(xPos-5, yPos + 30, 400, 20), "GAME OVER", HeaderTextStyle);
					if(GUI.Button(new Rect(xPos + 109, yPos + 88, 175, 37), "QUIT", HeaderTextStyle)) {
						Application.LoadLevel("Highscore");
					}
				}
			}
			// Restores the matrix so later GUI drawing isn't scaled.
			GUI.matrix = reset;
		}
		catch(Exception e) {
			print (e.ToString ());
		}
	}
}
